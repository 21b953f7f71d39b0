// Stand-in for the IGAWorks analytics plugin (an analytics service, not rebuilt): each call is
// logged with its arguments.
using UnityEngine;

namespace IgaworksUnityAOS
{
    /// <summary>
    /// Nothing leaves the process here, while the plugin sends these sessions, events and cohorts
    /// to its analytics service.
    /// </summary>
    public static class IgaworksUnityPluginAOS
    {
        public enum CohortVariable { COHORT_1, COHORT_2, COHORT_3 }

        static void log(string call) => Debug.Log("IgaworksUnityPluginAOS." + call);

        public static void InitPlugin() => log("InitPlugin()");

        public static class Common
        {
            public static void startApplication() => log("Common.startApplication()");
            public static void startSession() => log("Common.startSession()");
            public static void endSession() => log("Common.endSession()");
            public static void setUserId(string userId) => log("Common.setUserId(" + userId + ")");
        }

        public static class LiveOps
        {
            public static void requestPopupResource() => log("LiveOps.requestPopupResource()");
            public static void showPopUp(string spaceKey) => log("LiveOps.showPopUp(" + spaceKey + ")");
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string activityName) => log("Adbrix.firstTimeExperience(" + activityName + ")");
            public static void retention(string activityName) => log("Adbrix.retention(" + activityName + ")");
            public static void buy(string productKey) => log("Adbrix.buy(" + productKey + ")");
            public static void setCustomCohort(CohortVariable cohortVariable, string cohort) =>
                log("Adbrix.setCustomCohort(" + cohortVariable + ", " + cohort + ")");
        }
    }
}
