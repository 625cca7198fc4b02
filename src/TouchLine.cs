/*
 * Draws a stroke that follows the mouse as LineRenderer segments under a "lineParent" object. It
 * also keeps the same samples in screen space as a polygon for hit tests. InitTouchLine must run
 * first, since it creates the lists and the parent object and loads the segment prefab.
 * GenerateTouchLine is called per frame while dragging. In freehand mode each accepted sample adds
 * a segment from the previous one. In straight mode the single segment from the point given to
 * SetFirstTouchPoint is destroyed and redrawn to the latest sample. The inside tests pass the
 * screen points to ShapeUtility.
 */
using System.Collections.Generic;
using UnityEngine;


public class TouchLine {

    /// <summary>
    /// Sentinel z for lastPoint meaning there is no previous sample; a real sample whose z is
    /// exactly -100 would be taken for it.
    /// </summary>
    const float initPos = -100;

    /// <summary>
    /// Used only to name segments and never reset, so names keep rising across strokes.
    /// </summary>
    int lineSegIdx;
    /// <summary>
    /// World positions of the accepted samples; the first sample after a reset only sets lastPoint
    /// and is not added.
    /// </summary>
    List<Vector3> linePoints;
    /// <summary>
    /// Screen positions of the same samples. They form the polygon for the inside tests and survive
    /// ReleaseLineParams(false).
    /// </summary>
    List<Vector3> screenPoints;
    public List<LineRenderer> lineRenderList;

    float lineWidth = 0.03f;

    Vector3 lastPoint = new Vector3(0, 0, initPos);
    Vector3 curPoint;
    Vector3 initPoint;

    bool isStraightLine;

    GameObject lineOrigObj;
    GameObject lineParentObj;

    /// <summary>
    /// init the TouchLine
    /// </summary>
    public void InitTouchLine()
    {
        linePoints = new List<Vector3>();
        screenPoints = new List<Vector3>();

        lineRenderList = new List<LineRenderer>();

        lineParentObj = new GameObject("lineParent");
        lineOrigObj = Resources.Load("TouchLine/LineSegObj") as GameObject;
    }

    /// <summary>
    /// set the straight
    /// </summary>
    /// <param name="isStraight"></param>
    public void SetStraightLine(bool isStraight)
    {
        isStraightLine = isStraight;
    }
    /// <summary>
    /// set first position start
    /// </summary>
    /// <param name="_vec"></param>
    public void SetFirstTouchPoint(Vector3 _vec)
    {
        initPoint = _vec;
    }

    /// <summary>
    /// generate the line obj
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="destroyObj"></param>
    public void GenerateLineSegment(Vector3 start, Vector3 end,bool destroyObj)
    {
        // Straight mode passes true, so earlier segments are removed before the single new one is
        // added.
        if(destroyObj)
        {
            DestroyLineObjs();
        }

        GameObject _lineObj = GameObject.Instantiate(lineOrigObj);

        _lineObj.name = "LineSeg" + lineSegIdx;

        _lineObj.transform.parent = lineParentObj.transform;

        _lineObj.transform.rotation = lineParentObj.transform.rotation;

        LineRenderer _lineRenderer = _lineObj.GetComponent<LineRenderer>();

        // Two vertices from start to end, read in the object's local space because useWorldSpace
        // is switched off below.
        _lineRenderer.SetVertexCount(2);

        _lineRenderer.SetWidth(lineWidth, lineWidth);

        _lineRenderer.SetPosition(0, start);

        _lineRenderer.SetPosition(1, end);

        _lineRenderer.useWorldSpace = false;

        lineSegIdx++;

        lineRenderList.Add(_lineRenderer);
    }

    /// <summary>
    /// general the touch line
    /// </summary>
    public void GenerateTouchLine() {

        // Only samples more than 0.01 units from the last accepted one are used. Closer ones
        // return early without moving lastPoint, so a slow drag adds a point once it has moved far
        // enough.
        curPoint = GetScreenToWorldPoint();

        //init one point
        if (lastPoint.z != initPos)
        {
            //must has dis of each point and communicate the speed
            float _dis = Vector3.Distance(lastPoint, curPoint);

            if (_dis > 0.01)
            {
                //if is straighLine,the straightLine will Generate when touch begin
                if (!isStraightLine)
                {
                    // isStraightLine is false here, so no segments are destroyed.
                    GenerateLineSegment(lastPoint, curPoint,isStraightLine);
                }

                //add the vector into the list
                linePoints.Add(curPoint);

                screenPoints.Add(GetScreenPoint(curPoint));
            }
            else
            {
                return;
            }
        }

        //straight line
        if(isStraightLine && linePoints.Count != 0)
        {
            int _count = linePoints.Count;

            // Passing true makes GenerateLineSegment call DestroyLineObjs, which resets lastPoint
            // to the sentinel. The assignment below restores it, so it must stay after this call.
            GenerateLineSegment(initPoint, linePoints[_count-1],isStraightLine);
        }

        lastPoint = curPoint;
    }

    public Vector3 GetScreenToWorldPoint()
    {
        // The depth argument is the camera's own z position, which ScreenToWorldPoint takes as a
        // distance in front of the camera.
        Vector3 _worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
        Input.mousePosition.y, Camera.main.transform.position.z));

        return _worldPos;
    }
    public Vector3 GetPhyWorldPoint()
    {
        Vector3 _wordPos = Vector3.zero;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        hit = new RaycastHit();

        // Returns Vector3.zero when nothing is hit within 10000 units.
        if (Physics.Raycast(ray, out hit, 10000))
        {
            _wordPos = hit.point;
        }

        return _wordPos;
    }

    public static Vector3 GetScreenPoint(Vector3 worldPoint)
    {
        Vector3 _screenPos = Camera.main.WorldToScreenPoint(worldPoint);

        return _screenPos;
    }

    // bounds in XOZ
    public bool IsPointInBounds(Bounds _bounds, Vector3 _point)
    {
        bool _isIn = false;

        Vector3 minPoint = _bounds.min;
        Vector3 maxPoint = _bounds.max;

        Debug.Log("world_boundMin=" + _bounds.min + " world_boundMax=" + _bounds.max + "_point==" + _point);

        // Only x and z are compared and y is ignored; points on the edges count as inside.
        if (_point.x >= minPoint.x && _point.x <= maxPoint.x && _point.z >= minPoint.z && _point.z <= maxPoint.z)
        {
            _isIn = true;
        }

        return _isIn;
    }

    public bool IsPointInRect(Rect _rect, Vector3 _point)
    {
        // Points on the edges count as inside.
        if(_point.x >= _rect.xMin && _point.x <= _rect.xMax && _point.y >= _rect.yMin && _point.y <= _rect.yMax)
        {
            return true;
        }

        return false;
    }

    public bool IsLinesClosed()
    {
        // Reports whether any segment's bounding box overlaps another's, stopping at the first
        // overlap found.
        Bounds _bounds;
        Bounds _compareBounds;

        bool _isCrossed = false;

        for (int i = 0; i < lineRenderList.Count; i++)
        {
            _bounds = lineRenderList[i].bounds;
         
            // Scaling Bounds.size keeps the center, so the box loses 5% of its extent at each end
            // of every axis before the test.
            _bounds.size *= 0.9f;

            for (int j = lineRenderList.Count - 1; j > 0; j--)
            {
                _compareBounds = lineRenderList[j].bounds;

                // i != j keeps a segment from matching itself.
                if (_bounds.Intersects(_compareBounds) && i != j)
                {
                    Debug.Log("find the lines closed111");

                    _isCrossed = true;

                    break;
                }
            }

            if(_isCrossed)
            {
                Debug.Log("find the lines closed222");

                break;
            }
        }

        return _isCrossed;
    }

    public bool IsBoundsInPolygon(Bounds _bounds)
    {
        bool _isIn = false;

        // Two opposite corners and the center are projected, and all three must fall inside; Count
        // - 1 edges join consecutive screen points.
        Vector3 minVector = GetScreenPoint(_bounds.min);
        Vector3 maxVector = GetScreenPoint(_bounds.max);
        Vector3 centerVector = GetScreenPoint(_bounds.center);

        if (ShapeUtility.IsPointInPolygon(minVector, screenPoints, screenPoints.Count - 1) != 0 
            && ShapeUtility.IsPointInPolygon(maxVector, screenPoints, screenPoints.Count - 1) != 0
            && ShapeUtility.IsPointInPolygon(centerVector, screenPoints, screenPoints.Count - 1) != 0)
        {
            _isIn = true;
        }

        return _isIn;
    }

    public bool IsPointInPolygon(Vector3 _point)
    {
        bool _isIn = false;

        Vector3 _centerVector = GetScreenPoint(_point);

        if (ShapeUtility.IsPointInPolygon(_centerVector, screenPoints, screenPoints.Count - 1) != 0)
        {
            _isIn = true;
        }

        return _isIn;
    }

    /// <summary>
    /// Destroy the line objs
    /// </summary>
    public void DestroyLineObjs()
    {
        // Resetting the sentinel makes the next GenerateTouchLine start a fresh stroke instead of
        // joining the old last point.
        lastPoint.z = initPos;

        foreach (Transform childTrans in lineParentObj.transform)
        {
            GameObject _lineObj = childTrans.gameObject;

            // Object.Destroy waits until the end of the frame, so the children stay in place while
            // this loop walks them.
            Object.Destroy(_lineObj.GetComponent<LineRenderer>());

            Object.Destroy(_lineObj);
        }
        lineRenderList.Clear();
    }

    /// <summary>
    /// release the params
    /// </summary>
    public void ReleaseLineParams(bool clearPolygon)
    {
        // Keeping screenPoints when clearPolygon is false lets the inside tests run after the
        // drawn line is gone.
        linePoints.Clear();
        lineRenderList.Clear();
      
        if(clearPolygon)
        {
            screenPoints.Clear();
        }

        DestroyLineObjs();

        // Returns to freehand mode for the next stroke.
        isStraightLine = false;
    }

    int GetXMinVectorIndex()
    {
        // Index of the first point with the smallest x; ties keep the earlier index, and an empty
        // screenPoints throws on screenPoints[0]. The three methods below run the same scan for
        // the largest x and for the smallest and largest y.
        float _xMin = screenPoints[0].x;
        int _idx = 0;

        for (int i = 0; i < screenPoints.Count; i++)
        {
            if (screenPoints[i].x < _xMin)
            {
                _xMin = screenPoints[i].x;

                _idx = i;
            }
        }

        return _idx;
    }

    int GetXMaxVectorIndex()
    {
        float _xMax = screenPoints[0].x;
        int _idx = 0;

        for (int i = 0; i < screenPoints.Count; i++)
        {
            if (screenPoints[i].x > _xMax)
            {
                _xMax = screenPoints[i].x;

                _idx = i;
            }
        }

        return _idx;
    }

    int GetYMinVectorIndex()
    {
        float _yMin = screenPoints[0].y;
        int _idx = 0;

        for (int i = 0; i < screenPoints.Count; i++)
        {
            if (screenPoints[i].y < _yMin)
            {
                _yMin = screenPoints[i].y;

                _idx = i;
            }
        }

        return _idx;
    }

    int GetYMaxVectorIndex()
    {
        float _yMax = screenPoints[0].y;
        int _idx = 0;

        for (int i = 0; i < screenPoints.Count; i++)
        {
            if (screenPoints[i].y > _yMax)
            {
                _yMax = screenPoints[i].y;

                _idx = i;
            }
        }

        return _idx;
    }

    Vector3 GetReversePointYZ(Vector3 _tempVec)
    {
        // Swaps y and z, so (1,2,3) becomes (1,3,2).
        Vector3 _vec = new Vector3(_tempVec.x, _tempVec.z, _tempVec.y);

        return _vec;
    }
}
