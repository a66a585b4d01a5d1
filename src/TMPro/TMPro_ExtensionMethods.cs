using UnityEngine;

namespace TMPro
{
    public static class TMPro_ExtensionMethods
    {
        /// <summary>
        /// Stops at the first null char, or uses the whole array if there is none; e.g.
        /// {'a','b','\0','c'} gives "ab".
        /// </summary>
        public static string ArrayToString(this char[] chars)
        {
            string returnString = string.Empty;

            for (int i = 0; i < chars.Length && chars[i] != 0; i++)
                returnString += chars[i];

            return returnString;
        }

        /// <summary>
        /// Compares 2 Color32 to see if they are equals
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool Compare(this Color32 a, Color32 b)
        {
            return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        }

        /// <summary>
        /// Compares 2 Vectors to see if they are equals
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <param name="accuracy"></param>
        /// <returns></returns>
        public static bool Compare(this Vector3 v1, Vector3 v2, int accuracy)
        {
            // Scaling then truncating toward zero matches values in the same 1/accuracy bucket.
            // With accuracy 100, 0.123 and 0.129 both give 12, but 0.129 and 0.131 differ. Values
            // between -0.01 and 0.01 all give 0.
            bool equalX = (int)(v1.x * accuracy) == (int)(v2.x * accuracy);
            bool equalY = (int)(v1.y * accuracy) == (int)(v2.y * accuracy);
            bool equalZ = (int)(v1.z * accuracy) == (int)(v2.z * accuracy);

            return equalX && equalY && equalZ;
        }

        /// <summary>
        /// Compares 2 Quaternions to see if they are equals
        /// </summary>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <param name="accuracy"></param>
        /// <returns></returns>
        public static bool Compare(this Quaternion q1, Quaternion q2, int accuracy)
        {
            // Same per-component truncation, so q and -q compare unequal even though they are the
            // same rotation.
            bool equalX = (int)(q1.x * accuracy) == (int)(q2.x * accuracy);
            bool equalY = (int)(q1.y * accuracy) == (int)(q2.y * accuracy);
            bool equalZ = (int)(q1.z * accuracy) == (int)(q2.z * accuracy);
            bool equalW = (int)(q1.w * accuracy) == (int)(q2.w * accuracy);

            return equalX && equalY && equalZ && equalW;
        }
    }
}
