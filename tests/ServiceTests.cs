using IgaworksUnityAOS;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void OnlineTimeComesFromTheClockAndRunsOnWithTheFrames()
    {
        Program.Boot();
        TimeManager time = Singleton<TimeManager>.instance;
        Assert.True(time.GetTimeState());
        Assert.Contains("time = ", Log);
        long before = time.GetOnlineTime();
        Host.Run(1);
        Assert.Equal(before + 1000, time.GetOnlineTime());
    }

    [Fact]
    public void WithNoClockAnswerTheTimeIsAskedAgainAfter120Seconds()
    {
        GameServer.Stop();
        TimeManager time = new GameObject("TimeManager").AddComponent<TimeManager>();
        Host.Run(119);
        Assert.False(time.GetTimeState());
        Assert.Equal(1, Count("www.error"));
        GameServer.Start();
        Host.Run(2);
        Assert.True(time.GetTimeState());
    }

    [Fact]
    public void LoadingStartsTheServicesSignsInOnFirstLaunchAndLoadsTheGameOnce()
    {
        Program.Boot();
        Host.Run(15);

        Assert.Contains("HeyzapAds.Start", Log);
        Assert.Contains("Adbrix.firstTimeExperience(Enter_LoadingScene)", Log);
        Assert.Contains("LiveOps.showPopUp(start_notice)", Log);
        Assert.True(Log.IndexOf("OnRetriveProductsFinised") < Log.IndexOf("GooglePlayConnection.Connect()"));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("TryFirstGPLogin"), PlayerPrefs.GetInt("BeCameGPLogin")));
        Assert.Equal(1, Count("UserSaveData::Start()"));
        Assert.Null(Object.FindObjectOfType<Loading>());
    }

    [Fact]
    public void LeavingTheLoadingSceneBeforeBillingAnswersLeavesNoHandlerOfTheLoader()
    {
        Scenes.Register();
        Host.Load("Loading");
        Host.Frame();
        Host.Load("Game");
        Host.Run(1);
        Assert.DoesNotContain("$$ OnBillingConnected", Log);
    }

    [Theory]
    [InlineData(NetworkReachability.NotReachable, 0)]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, 1)]
    public void WithoutInternetOrAfterAFailedFirstSignInLoadingGoesStraightToTheGame(NetworkReachability net, int triedBefore)
    {
        Application.internetReachability = net;
        PlayerPrefs.SetInt("TryFirstGPLogin", triedBefore);
        Program.Boot();

        Assert.DoesNotContain("GooglePlayConnection.Connect()", Log);
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
    }

    [Fact]
    public void AnalyticsSessionsFollowStartAndPauseAndEveryCallReachesThePlugin()
    {
        Program.Boot();
        Assert.Contains("InitPlugin()\n", Log);
        Assert.True(Log.IndexOf("Common.startApplication()") < Log.IndexOf("Common.startSession()"));
        Assert.Contains("Common.setUserId(" + SystemInfo.deviceUniqueIdentifier + ")", Log);
        Assert.Contains("LiveOps.requestPopupResource()", Log);
        Assert.Equal(1, Count("Common.startSession()"));

        Host.Pause(true);
        Assert.Contains("Common.endSession()", Log);
        Host.Pause(false);
        Assert.Equal(2, Count("Common.startSession()"));

        IGAWorksManager iga = Singleton<IGAWorksManager>.instance;
        iga.Retention("day2");
        iga.Buy("sku");
        iga.SetCustomCohort(IgaworksUnityPluginAOS.CohortVariable.COHORT_2, "whale");
        iga.ShowPopup("space");
        iga.StartSession();
        iga.EndSession();
        Assert.Contains("Adbrix.retention(day2)", Log);
        Assert.Contains("Adbrix.buy(sku)", Log);
        Assert.Contains("Adbrix.setCustomCohort(COHORT_2, whale)", Log);
        Assert.Contains("LiveOps.showPopUp(space)", Log);
        Assert.Equal((3, 2), (Count("Common.startSession()"), Count("Common.endSession()")));
    }
}
