/*
 * Static helpers for float comparison, instantiating prefabs under a parent, removing children,
 * finding the dominant axis and building mm:ss timer text. The timer methods share the static
 * minute, second and previous-value fields. initTimeNumber seeds them, and CanUpdateTime is polled
 * with the elapsed milliseconds to report when the whole second changes. The parameterless
 * convertToMinuteTime then formats whatever was computed last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace XUtils
{
    public static class Tools
    {
        /// <summary>
        /// Last computed minutes and seconds, shared by all the timer methods.
        /// </summary>
        private static int minute;
        private static int second;
        /// <summary>
        /// Values at the last reported change, which CanUpdateTime compares against.
        /// </summary>
        private static int preMinute;
        private static int preSecond;
        private static int secondTime = 0;
        public enum VectorDir
        {
            X = 0,
            Y = 1,
            Z = 2
        }

        public static bool FloatEqual(float l, float r, float inacc = 0.0001f)
        {
            // The difference must be strictly inside the tolerance; 1 and 1.00005 count as equal
            // with the default 0.0001.
            return Mathf.Abs(l - r) < inacc;
        }

        public static bool FloatFlagEqual(float l, float r)
        {
            // True only when both are strictly positive or both strictly negative; a zero on
            // either side gives false.
            return ((l > 0 && r > 0) || (l < 0 && r < 0));
        }

        public static GameObject Instantiate(Object prefab, Transform parent, Vector3 localPos)
        {
            return Instantiate(prefab, parent, localPos, Quaternion.identity, Vector3.one);
        }

        public static GameObject Instantiate(Object prefab, Transform parent, Vector3 localPos, Quaternion localRotation, Vector3 localScale)
        {
            // The cast gives null for a prefab that is not a GameObject, and go.transform then
            // throws.
            GameObject go = Object.Instantiate(prefab) as GameObject;

            // Assigning parent keeps the world pose, but the local position, rotation and scale
            // set next overwrite it.
            go.transform.parent = parent;

            go.transform.localPosition = localPos;

            go.transform.localRotation = localRotation;

            go.transform.localScale = localScale;

            return go;
        }

        public static GameObject instantiateUI(Object prefab, Transform parent)
        {
            GameObject go = Object.Instantiate(prefab) as GameObject;

            // Passing false to SetParent keeps the prefab's local layout relative to the new
            // parent.
            go.transform.SetParent(parent, false);

            return go;
        }

        public static GameObject instantiateUI(Object prefab, Transform parent, Vector3 localPos)
        {
            GameObject go = Object.Instantiate(prefab) as GameObject;

            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPos;

            return go;
        }

        public static RectTransform InstantiateRectTransform(RectTransform rTrans, Transform parent, Vector2 anchorPos,Vector3 localScale)
        {
            RectTransform _rObj = GameObject.Instantiate<RectTransform>(rTrans);

            _rObj.SetParent(parent, false);
            _rObj.localScale = localScale;
            _rObj.anchoredPosition = anchorPos;

            return _rObj;
        }

        public static void DestroyChildren(Transform root)
        {
            // Destroy waits until the end of the frame, so childCount does not change during the
            // loop.
            for (int i = root.childCount - 1; i >= 0; --i)
            {
                GameObject.Destroy(root.GetChild(i).gameObject);
            }
        }

        public static void Swap(ref int p1, ref int p2)
        {
            int temp = p1;
            p1 = p2;
            p2 = temp;
        }

        public static VectorDir GetVectorDir(Vector3 vector)
        {
            VectorDir v = VectorDir.X;

            // Strict comparisons send ties to Z, so (1,1,0) gives Z; signed values are compared,
            // not magnitudes.
            if (vector.x > vector.y && vector.x > vector.z)
            {
                v = VectorDir.X;
            }
            else if (vector.y > vector.x && vector.y > vector.z)
            {
                v = VectorDir.Y;
            }
            else
            {
                v = VectorDir.Z;
            }
            return v;
        }

        public static void initTimeNumber(int milliTime)
        {
            // Milliseconds truncate to whole seconds, so 125400 gives 2 minutes 5 seconds. Seeding
            // the previous values as well makes a poll within the same second return false.
            secondTime = milliTime / 1000;
            preMinute = minute = secondTime / 60;
            preSecond = second = secondTime % 60;
        }

        public static bool CanUpdateTime(int milliTime)
        {
            secondTime = milliTime / 1000;
            minute = secondTime / 60;
            second = secondTime % 60;

            // The whole second has not changed, so there is nothing to redraw.
            if (second == preSecond && minute == preMinute) return false;
            
            preSecond = second;
            preMinute = minute;
            return true;
        }

        public static string convertToMinuteTime()
        {
            // Pads each part to two digits, so 2 and 5 give "02:05"; minutes above 99 print all
            // their digits.
            if (minute > 9 && second > 9)
                return  minute + ":" + second;
            else
                if (minute > 9 && second <= 9)
                return minute + ":0" + second;
            else
                    if (minute <= 9 && second > 9)
                return "0" + minute + ":" + second;
            else
                return "0" + minute + ":0" + second;

        }

        public static string convertToMinuteTime(int milliTime)
        {
            // Also overwrites the shared minute and second, but not the previous values that
            // CanUpdateTime compares with.
            secondTime = milliTime / 1000;
            minute = secondTime / 60;
            second = secondTime % 60;

            if (minute > 9 && second > 9)
                return minute + ":" + second;
            else
                if (minute > 9 && second <= 9)
                return minute + ":0" + second;
            else
                    if (minute <= 9 && second > 9)
                return "0" + minute + ":" + second;
            else
                return "0" + minute + ":0" + second;
        }
    }
}
