// Stand-in for the Unity engine API: QualitySettings, holding the current quality level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }
}
