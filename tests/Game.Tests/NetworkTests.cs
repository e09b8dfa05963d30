/*
 * Calls NetworkProcesser directly, without any scene, and checks how each answer comes back
 * through RecvProcess. The cases are a normal answer, retries after a refused connection,
 * maintenance, errors that send the game back to the title, codes the caller handles itself, the
 * retry dialog, a body that is not JSON, and the shape of the posted form. Send wraps SendProcess
 * and polls until the callback stores the parsed answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// NetworkProcesser, CommRequest, CommConnection and CommResponse against the server's stand-in.
public class NetworkTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so Host.Fresh runs before every test.
	/// </summary>
	public NetworkTests()
	{
		Host.Fresh();
	}

	static T Send<T>(string command, APIRequest req, ResponseCode[] exceptionCode = null) where T : APIResponse, new()
	{
		T res = null;
		// Any code listed in exceptionCode is handed back to the caller without NetworkErrorDlg,
		// as the test on exception codes shows.
		NetworkProcesser.SendProcess(command, req, www => res = NetworkProcesser.RecvProcess<T>(www, exceptionCode));
		Assert.True(EngineHost.RunUntil(() => res != null, 2000));
		return res;
	}

	static GameObject Dialog(string name)
	{
		return Singleton<DialogManager>.Instance.GetDialog(name);
	}

	static void Login()
	{
		Send<APIPlayerRegistRes>("player_regist/", new APIPlayerRegistReq { nickname = "Tester" });
		// The login token is stored so that later requests are accepted; without it the server
		// answers NO_RESULT_FIELD.
		Singleton<UserInfoManager>.Instance.AccessToken = Send<APIPlayerLoginRes>("player_login/", new APIPlayerLoginReq()).field[0].token;
	}

	[Fact]
	public void RequestIsSentAndItsAnswerHandled()
	{
		Login();
		APIRemainMinigameCoinRes res = Send<APIRemainMinigameCoinRes>("remain_minigame_coin/", new APIRemainMinigameCoinReq());
		Assert.Equal((int)ResponseCode.SUCCESS, res.result);
		Assert.Equal(300, res.field[0].coin);
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());
	}

	[Fact]
	public void ConnectionErrorIsRetriedThreeTimesWithoutDialogThenShowsNetworkError()
	{
		// Port 0 makes the OS pick a free port, and stopping the listener at once leaves a port
		// that refuses connections.
		System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		closed.Start();
		int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		NetworkSetting.Data.appUrl_ = "http://127.0.0.1:" + port + "/";

		List<int> results = new List<int>();
		List<bool> dialogShown = new List<bool>();
		NetworkProcesser.SendProcess("support_id/", new APISupportIdReq(), www =>
		{
			results.Add(NetworkProcesser.RecvProcess<APISupportIdRes>(www).result);
			dialogShown.Add(Dialog("NetworkErrorDlg") != null);
		});
		// Four callbacks are expected: three retries reporting 12 with no dialog, then FAILURE
		// with NetworkErrorDlg. The extra frames would catch a fifth call.
		EngineHost.RunUntil(() => results.Count == 4, 2000);
		EngineHost.RunFrames(20);

		Assert.Equal(new[] { 12, 12, 12, (int)ResponseCode.FAILURE }, results);
		Assert.Equal(new[] { false, false, false, true }, dialogShown);

		// Cancel closes the dialog and sends nothing again.
		Assert.True(Player.Press("NetworkErrorDlg", "BasePanel/Cancel"));
		EngineHost.RunFrames(20);
		Assert.Null(Dialog("NetworkErrorDlg"));
		// Still four results after Cancel shows that nothing was sent again.
		Assert.Equal(4, results.Count);
	}

	[Fact]
	public void MaintenanceShowsItsDialogAndBlocksLaterSendsButSupportIdAndItsOkQuits()
	{
		Host.Server.Maintenance = true;
		APIRemainMinigameCoinRes res = Send<APIRemainMinigameCoinRes>("remain_minigame_coin/", new APIRemainMinigameCoinReq());
		Assert.Equal((int)ResponseCode.NG_MAINTENANCE, res.result);
		MaintenanceDlg dialog = Singleton<DialogManager>.Instance.GetDialog<MaintenanceDlg>("MaintenanceDlg");
		Assert.NotNull(dialog);
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());

		bool answered = false;
		NetworkProcesser.SendProcess("remain_minigame_coin/", new APIRemainMinigameCoinReq(), www => answered = true);
		// While the maintenance dialog is up, a later send gets no answer within 100 runs.
		Assert.False(EngineHost.RunUntil(() => answered, 100));

		Func<WebView> page = () => (WebView)UnityEngine.Object.FindObjectOfType(typeof(WebView));
		Player.Press("MaintenanceDlg", "Notice");
		Assert.EndsWith("/notice/", page().Url);
		page().transform.FindChild("CloseButton").gameObject.SendMessage("OnClick");
		EngineHost.Frame();
		Assert.Null(page());
		Player.Press("MaintenanceDlg", "Inquiry");
		Assert.True(EngineHost.RunUntil(() => page() != null, 2000));
		Assert.EndsWith("?id=1000-2000-3000-4000", page().Url);

		// The game's log shows the quit that the dialog's OK asks for.
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		try
		{
			Player.Press("MaintenanceDlg", "Ok");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("[Application] Quit", log.ToString());
	}

	[Theory]
	[InlineData("remain_minigame_coin/", ResponseCode.NO_RESULT_FIELD)]
	[InlineData("player_regist/", ResponseCode.INVALID_PARAMETER)]
	public void NoResultFieldAndInvalidParameterSendTheGameBackToTheTitle(string command, ResponseCode code)
	{
		// Without a login token the server answers NO_RESULT_FIELD; a registration without a nickname lacks a parameter.
		int result = command == "player_regist/"
			? Send<APIPlayerRegistRes>(command, new APIPlayerRegistReq()).result
			: Send<APIRemainMinigameCoinRes>(command, new APIRemainMinigameCoinReq()).result;
		Assert.Equal((int)code, result);
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());

		Assert.True(Player.Press("DefaultOk", "Ok"));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevel == (int)Define.SceneIndex.TITLE_SCENE, 200));
	}

	[Fact]
	public void ErrorIsGivenBackAsExceptionCodeOrRetriedFromNetworkErrorDlg()
	{
		ResponseCode[] notRegistered = { ResponseCode.NOT_REGIST_PLAYER };
		// With NOT_REGIST_PLAYER listed, that code comes back with no dialog and nothing left
		// queued.
		Assert.Equal((int)ResponseCode.NOT_REGIST_PLAYER, Send<APIPlayerLoginRes>("player_login/", new APIPlayerLoginReq(), notRegistered).result);
		Assert.Null(Dialog("NetworkErrorDlg"));
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());

		List<APIPlayerLoginRes> answers = new List<APIPlayerLoginRes>();
		// Without the list the same login reports FAILURE and opens NetworkErrorDlg; Retry later
		// calls this same callback again.
		NetworkProcesser.SendProcess("player_login/", new APIPlayerLoginReq(), www => answers.Add(NetworkProcesser.RecvProcess<APIPlayerLoginRes>(www)));
		Assert.True(EngineHost.RunUntil(() => answers.Count == 1, 2000));
		Assert.Equal((int)ResponseCode.FAILURE, answers[0].result);
		NetworkErrorDlg dialog = Singleton<DialogManager>.Instance.GetDialog<NetworkErrorDlg>("NetworkErrorDlg");
		Assert.NotNull(dialog);

		// Registering before Retry makes the resent login succeed, so answers[1] carries the
		// nickname Tester.
		Send<APIPlayerRegistRes>("player_regist/", new APIPlayerRegistReq { nickname = "Tester" });
		Player.Press("NetworkErrorDlg", "BasePanel/Retry");
		Assert.True(EngineHost.RunUntil(() => answers.Count == 2, 2000));
		Assert.Equal((int)ResponseCode.SUCCESS, answers[1].result);
		Assert.Equal("Tester", answers[1].field[0].nick);
		Assert.Equal(0, NetworkProcesser.GetSendInfoCount());
	}

	[Fact]
	public void UndecodableBodyGivesResult11()
	{
		Host.Server.RawBody = "<html>Service Unavailable</html>";
		APISupportIdRes res = null;
		// The HTML body cannot be read as JSON, so RecvProcess returns result 11 with a JsonMapper
		// message instead of throwing.
		NetworkProcesser.SendProcess("support_id/", new APISupportIdReq(), www => res = NetworkProcesser.RecvProcess<APISupportIdRes>(www, null, true, true, false));
		Assert.True(EngineHost.RunUntil(() => res != null, 2000));
		Assert.Equal(11, res.result);
		Assert.Equal("Exception JsonMapper", res.result_message);
	}

	[Fact]
	public void FormHasBase64KeysListsAsRepeatedKeysAndNoNullStrings()
	{
		APIForceDisconnectReq req = new APIForceDisconnectReq();
		req.use_item_list = new List<int> { 3, 5 };
		byte[] body = CommRequest.Create("force_disconnect/", (object)req).PostForm.data;

		// Pairs are split on '=' and both sides are URL-decoded, then Base64-decoded, so
		// use_item_list[] appears once per element: 3, then 5.
		List<KeyValuePair<string, string>> form = System.Text.Encoding.UTF8.GetString(body).Split('&')
			.Select(p => p.Split('=').Select(s => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(System.Net.WebUtility.UrlDecode(s)))).ToArray())
			.Select(kv => new KeyValuePair<string, string>(kv[0], kv[1])).ToList();
		Assert.Equal(new[] { "3", "5" }, form.Where(kv => kv.Key == "use_item_list[]").Select(kv => kv.Value));
		Assert.Contains(new KeyValuePair<string, string>("platform", "android"), form);
		// Neither token key appears because null strings are left out of the form.
		Assert.DoesNotContain(form, kv => kv.Key == "battle_token" || kv.Key == "token");
	}
}
