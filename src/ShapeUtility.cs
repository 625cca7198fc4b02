/*
 * Planar geometry helpers that use only x and y of Vector3 and ignore z, leading up to a test of
 * whether a point lies inside a polygon. IsPointInPolygon sends a ray from the point toward x =
 * inf and counts the edges it crosses. isIntersected supplies the crossing test, combining a
 * bounding-box check with a cross-product straddle check.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShapeUtility {

    static float pi = Mathf.Acos(-1);
    const float inf = 9999999;

    /*二点距离函数*/
    static float DistanceTwoPoints(Vector3 p1,Vector3 p2)
    {
        return Mathf.Sqrt((p1.x-p2.x)*(p1.x-p2.x)+(p1.y-p2.y)*(p1.y-p2.y));
    }

    //判定两线段是否平行
    static bool isNotParallel(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        // True when the cross product is nonzero.
        if (Mathf.Abs((p1.y - p2.y) * (p3.x - p4.x) - (p1.x - p2.x) * (p3.y - p4.y)) != 0)
        {
            return true;
        }

        return false;
    }

    //判定点是否在线段上，返回值：点在线段上时返回true，不在线段上时返回false 
    static bool IsPointOnSegment(Vector3 p, Vector3 p1, Vector3 p2)
    {
        float d1 = DistanceTwoPoints(p1, p);
        float d2 = DistanceTwoPoints(p, p2);
        float d3 = DistanceTwoPoints(p1, p2);
        // The point is on the segment when the two partial distances add up to the whole within
        // 1e-6; (1,0) on (0,0)-(2,0) gives 1 + 1 - 2 = 0.
        if (Mathf.Abs(d1 + d2 - d3) < 0.000001f)
        {
            return true;
        }
            
        return false;
    }

    //最大值
    static float max(float x, float y)
    {
        if (x > y)
        {
            return x;
        }

        return y;
    }
    //最小值
    static float min(float x, float y)
    {
        if (x < y)
        {
            return x;
        }

        return y;
    }

    //计算叉积
    static float multi(Vector3 p1, Vector3 p2, Vector3 p0)
    { 
        // Cross product of p1-p0 and p2-p0: positive when p2 lies counterclockwise of p1 as seen
        // from p0, and zero when the three points are collinear.
        return ((p1.x - p0.x) * (p2.y - p0.y) - (p2.x - p0.x) * (p1.y - p0.y));
    } 

    ////判断线段是否相交
    static bool isIntersected(Vector3 s1, Vector3 e1, Vector3 s2, Vector3 e2)
    {
        //排斥试验  
        if ((max(s1.x, e1.x) >= min(s2.x, e2.x))
        && (max(s2.x, e2.x) >= min(s1.x, e1.x))
        && (max(s1.y, e1.y) >= min(s2.y, e2.y))
        && (max(s2.y, e2.y) >= min(s1.y, e1.y)))
        {
            //跨立试验  
            if ((multi(s2, e1, s1) * multi(e1, e2, s1) >= 0)
        && (multi(s1, e2, s2) * multi(e2, e1, s2) >= 0))
            {
                // Each segment's ends lie on opposite sides of the other segment's line, or on it,
                // so a touch counts as a crossing.
                return true;
            }
        }

        return false;
    }

    //判点是否在多边形内
    public static int IsPointInPolygon(Vector3 p0,List<Vector3> p,int n)
    {
        float i, j;
        Vector3 q = new Vector3(0, 0, 0);
        // i takes only the value 1, since 2 exceeds pi/2 (about 1.571), so the ray has slope
        // tan(1), about 1.557, and ends at x = inf.
        for (i = 1; i < pi / 2; i++)
        {
            //求线的斜率
            j = Mathf.Tan(i); 
            //令线y=tanx过p0;
            q.x = inf;
            q.y = p0.y + j * (q.x - p0.x);
            int flag = 0;
            // A vertex on the ray would touch two edges, each counted by isIntersected, and spoil
            // the parity.
            for (int k = 0; k < n; k++)
            {
                if (IsPointOnSegment(p[k], p0, q))
                {
                    flag = 1;
                    break;
                }
            }

            if (flag == 1)
            {
                continue;
            }

            for (int k = 0; k < n; k++)
            {
                //当 直线平行
                if (isNotParallel(p0, q, p[k], p[k + 1]))
                {
                    flag = 1;
                    break;
                }
            }
            if (flag == 0)
            {
                break;
            }
        }
        // Edges run from p[k] to p[k+1] for k below n, so p needs n+1 points, and no edge joins
        // p[n] back to p[0].
        int cnt = 0;
        //计算与各直线相交的次数 
        for (int k = 0; k < n; k++)
        {
            if (isIntersected(p0, q, p[k], p[k + 1]))
            {
                cnt++;
            }
        }
        if (cnt % 2 == 0)//(偶数)在多边形外 
        {
            return 0;
        }
        return 1; //(奇数)在多边形内
    }
}
