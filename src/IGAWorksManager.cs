using UnityEngine;
using IgaworksUnityAOS;

/// <summary>
/// IGAWorks SDK 시작 처리.
/// </summary>
public class IGAWorksManager : Singleton<IGAWorksManager>
{
    // Set once Start has opened the first session, so the pause callback the engine sends right
    // after Awake does not open a second one.
    private bool m_sessionStarted;

    /// <summary>
    /// Unity calls Awake before Start, so the plugin is initialised and the application start
    /// reported before the first session opens.
    /// </summary>
    private void Awake()
    {
        // Keeps this object across scene loads, so the pause callbacks that open and close
        // sessions keep firing for the whole run.
        DontDestroyOnLoad(this);
        Debug.Log("IGAWorksManager Awake");
        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();
    }

    private void Start()
    {
        // OnApplicationPause(false) is not relied on to open the first session; it is opened here,
        // after Awake has set up the plugin.
        IgaworksUnityPluginAOS.Common.startSession();
        m_sessionStarted = true;
        // The user id is the Unity device identifier, so reinstalling or changing devices may
        // change it.
        SetUserId();

        // Popups are requested at startup so ShowPopup has resources to show later.
        RequestPopupResource();
    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Each background move ends the session and each return starts a new one, so sessions cover
    /// foreground time only.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // 앱 종료 또는 앱이 배경으로 이동
            Debug.Log("IGAWorksManager go to Background");
            IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            // 앱 시작 또는 앱이 배경에서 실행됨
            Debug.Log("IGAWorksManager go to Foreground");
            if (m_sessionStarted)
            {
                IgaworksUnityPluginAOS.Common.startSession();
            }
        }
    }


    public void SetUserId()
    {
        IgaworksUnityPluginAOS.Common.setUserId(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// 팝업 리소스 요청
    /// </summary>
    public void RequestPopupResource()
    {
        IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
    }

    /// <summary>
    /// 팝업 노출
    /// https://help.igaworks.com/docs/external-popup-api-%ED%98%B8%EC%B6%9C-%EA%B0%80%EC%9D%B4%EB%93%9C/#step3-%EC%98%A4%ED%8D%BC%EC%9B%94-%EB%85%B8%EC%B6%9Cshowpopup
    /// </summary>
    /// <param name="spaceKey"></param>
    public void ShowPopup(string spaceKey)
    {
        IgaworksUnityPluginAOS.LiveOps.showPopUp(spaceKey);
    }

    /// <summary>
    /// Calling this alongside the pause handler can start a session twice; pair it with EndSession.
    /// </summary>
    public void StartSession()
    {
        Debug.Log("IGAWorksManager StartSession");
        IgaworksUnityPluginAOS.Common.startSession();
    }

    public void EndSession()
    {
        Debug.Log("IGAWorksManager EndSession");
        IgaworksUnityPluginAOS.Common.endSession();
    }

    /// <summary>
    /// 첫 이벤트 시작
    /// https://help.igaworks.com/docs/adbrix-%EC%9D%B4%EB%B2%A4%ED%8A%B8-api-%EA%B0%80%EC%9D%B4%EB%93%9C/#firsttimeexperience
    /// </summary>
    /// <param name="activityName"></param>
    public void FirstTimeExperience(string activityName)
    {
        Debug.Log($"IGAWorksManager firstTimeExperience : {activityName}");
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(activityName);
    }

    /// <summary>
    /// 반복 실행 시, 리텐션 지표 설정
    /// https://help.igaworks.com/docs/adbrix-%EC%9D%B4%EB%B2%A4%ED%8A%B8-api-%EA%B0%80%EC%9D%B4%EB%93%9C/#retention
    /// </summary>
    /// <param name="activityName"></param>
    public void Retention(string activityName)
    {
        Debug.Log($"IGAWorksManager retention : {activityName}");
        IgaworksUnityPluginAOS.Adbrix.retention(activityName);
    }

    /// <summary>
    /// 인앱 결제 구매 시 매출 설정
    /// https://help.igaworks.com/docs/adbrix-%EC%9D%B4%EB%B2%A4%ED%8A%B8-api-%EA%B0%80%EC%9D%B4%EB%93%9C/#buy
    /// </summary>
    /// <param name="activityName"></param>
    public void Buy(string activityName)
    {
        Debug.Log($"IGAWorksManager Buy : {activityName}");
        IgaworksUnityPluginAOS.Adbrix.buy(activityName);
    }

    /// <summary>
    /// 커스텀 코호트 변수를 등록하는 API
    /// https://help.igaworks.com/docs/adbrix-%EC%9D%B4%EB%B2%A4%ED%8A%B8-api-%EA%B0%80%EC%9D%B4%EB%93%9C/#setcustomcohort
    /// </summary>
    /// <param name="cohortVariable"></param>
    /// <param name="cohort"></param>
    public void SetCustomCohort(IgaworksUnityPluginAOS.CohortVariable cohortVariable, string cohort)
    {
        Debug.Log($"IGAWorksManager SetCustomCohort : {cohortVariable}, {cohort}");
        IgaworksUnityPluginAOS.Adbrix.setCustomCohort(cohortVariable, cohort);
    }

}
