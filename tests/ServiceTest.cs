/*
 * Checks CommunicationN's request and error paths against a one-shot loopback HTTP server, plus
 * the ad and achievement hooks that boot sets up. Serve starts the server and returns a task that
 * completes with the posted form. Call points CommunicationN at that server, starts a request and
 * pumps the engine until the callback fires. The URL lives in a static field, so Call restores it
 * in a finally block whatever happens.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ServiceTest : GameTest
{
	UILabel title, text;

	// The error dialog scene that StartErrorDialogText loads.
	void Scene(string name)
	{
		if (!name.StartsWith("TutrialN")) return;
		var root = new GameObject("TutrialN_UI_Root");
		title = Child(root, "TutrialN_TitleLabel").AddComponent<UILabel>();
		text = Child(root, "TutrialN_Label").AddComponent<UILabel>();
		Child(root, "TutrialN_OKButton").AddComponent<UIButton>();
	}

	/// <summary>A server on this machine that answers every POST with the given status and body
	/// and hands back the form it was sent.</summary>
	static Task<string> Serve(int status, string body, out string url)
	{
		// Binding port 0 lets the system pick a free port; the port is read back, then released so
		// HttpListener can claim it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/a/api.php";
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// The task serves exactly one request and then stops the listener, so each Serve backs a
		// single call.
		return Task.Run(async () =>
		{
			var context = await listener.GetContextAsync();
			string form = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
			var bytes = System.Text.Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
			listener.Stop();
			return form;
		});
	}

	static string Call(string url, string name, Dictionary<string, object> param, ref bool error, bool debug = false)
	{
		string saved = CommunicationN.URL_LPZ, result = null;
		bool failed = false;
		CommunicationN.URL_LPZ = url;
		try
		{
			Singleton<CommunicationN>.Instance.TryCommunication(name, param, (r, e) => { result = r; failed = e; }, debug);
			// Waits at most 500 steps with 10 ms sleeps, about five seconds, because the reply
			// arrives on another thread. A callback that passes a null result also runs the loop
			// to its end.
			for (int i = 0; i < 500 && result == null; i++) { Engine.Step(1); System.Threading.Thread.Sleep(10); }
		}
		finally { CommunicationN.URL_LPZ = saved; }
		error = failed;
		return result;
	}

	[Fact]
	public void ServerCallPostsTheParamsUnderTheirHashAndHandsTheAnswerBack()
	{
		BootToMain();
		var posted = Serve(200, "{\"coin\":5}", out string url);
		bool error = true;
		string answer = Call(url, "user/status.php", new Dictionary<string, object> { { "id", 7 } }, ref error);

		Assert.Equal("{\"coin\":5}", answer);
		Assert.False(error);
		var form = System.Web.HttpUtility.ParseQueryString(posted.Result);
		// The command is the call name with the slash turned into an underscore and .php dropped,
		// and it is added after the params.
		string json = "{\"id\":7,\"com\":\"user_status\"}";
		var md5 = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(json))).ToLowerInvariant();
		// The form key is "0", then the lowercase hex MD5 of the JSON, then a fixed tail; the
		// value is the JSON itself.
		Assert.Equal(json, form["0" + md5 + "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX"]);
		Assert.False(Singleton<CommunicationN>.Instance.isComm);
	}

	[Fact]
	public void DebugCallAnswersFromTheResource()
	{
		BootToMain();
		bool error = true;
		// With debug set, the answer comes from a bundled resource, and the .invalid host could
		// never be reached.
		Assert.Equal("{\"result\":\"debug\"}", Call("http://unused.invalid/", "user_status.php", null, ref error, true).Trim());
		Assert.False(error);
	}

	[Fact]
	public void FailedCallOpensTheErrorDialog()
	{
		BootToMain(Scene);
		Serve(500, "down", out string url);
		bool error = false;
		Call(url, "user_status", new Dictionary<string, object>(), ref error);
		Engine.Step(10);

		Assert.True(error);
		Assert.Contains("TutrialNMessN (additive)", Engine.LoadedLevels);
		Assert.Equal("通信エラー", title.text);
		Assert.Equal("通信環境の良いところでもう一度お試しください", text.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void InterstitialIsShownOnlyOnceItsSpotIsReady()
	{
		BootToMain();
		var ad = GameObject.Find("IMobileInterStitial").GetComponent<AdImobileInterstitial>();
		Assert.Contains(AdImobileBanner.IMOBILE_BANNER_SID, IMobileSdkAdsUnityPlugin.Shown);

		// A new process: the spot has not reported yet.
		typeof(AdImobileInterstitial).GetField("isloaded", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		ad.ShowInterStitial();
		Assert.DoesNotContain(AdImobileInterstitial.IMOBILE_INTERSTITIAL_SID, IMobileSdkAdsUnityPlugin.Shown);

		IMobileSdkAdsUnityPlugin.start(AdImobileInterstitial.IMOBILE_INTERSTITIAL_SID);
		ad.ShowInterStitial();
		Assert.Contains(AdImobileInterstitial.IMOBILE_INTERSTITIAL_SID, IMobileSdkAdsUnityPlugin.Shown);
	}

	[Fact]
	public void AchievementIsReportedWithItsTwoDigitId()
	{
		BootToMain();
		// Per the expected reports, these two ids come out as a31 and a05, padded to two digits.
		Singleton<UtilityRanking>.Instance.SetAchivementUI(UtilityRanking.ACHIEVEID_AREA_COUNT + 2 - 1, 100);
		Singleton<UtilityRanking>.Instance.SetAchivementUI(UtilityRanking.ACHIEVEID_FRIEND + 5, 100);
		Singleton<UtilityRanking>.Instance.ShowAchivementUI();
		Assert.Equal(new[] { "progress jp.co.garlebex015_a31 100", "progress jp.co.garlebex015_a05 100", "achievements UI" }, Social.Reports);
	}
}
