using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using AFramework;
using TELVOZO.ExpressionParser;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SurfaceTests
{
	public class Host : MonoBehaviour { }
	public class FoundThing : SingletonMono<FoundThing> { }
	public class CreatedThing : SingletonMono<CreatedThing> { }
	public class ManualThing : ManualSingletonMono<ManualThing> { }

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++) { Engine.RunFrame(); }
	}

	private static GameObject Active(string name)
	{
		return Engine.Objects.First(go => go.name == name && go.activeInHierarchy);
	}

	/// <summary>
	/// The callback stores the text it is given, and two frames of the coroutine are expected to
	/// deliver it, since the stub WWW finishes inside its constructor; with no callback the result
	/// stays null.
	/// </summary>
	private static string Request(WebRequest request)
	{
		string result = null;
		request.SetCallback(text => result = text);
		new GameObject("Host").AddComponent<Host>().StartCoroutine(request.StartRequest());
		Frames(2);
		return result;
	}

	[Fact]
	public void WebRequestGetsWithHeadersAndPostsFormFields()
	{
		HttpListener listener = new HttpListener();
		int port = new System.Random().Next(20000, 60000);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context = listener.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// The listener answers with the method, the X-Token header and the body, separated
				// by spaces, so a GET with no body ends in a space.
				byte[] answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.Headers["X-Token"] + " " + body);
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
				context.Response.OutputStream.Write(answer, 0, context.Request.Url.AbsolutePath == "/fail" ? 0 : answer.Length);
				context.Response.Close();
			}
		});
		try
		{
			WebRequest get = new WebRequest();
			get.SetUrl("http://127.0.0.1:" + port + "/get");
			get.Addheader("X-Token", "abc");
			Assert.Equal("GET abc ", Request(get));

			WebRequest post = new WebRequest();
			post.SetUrl("http://127.0.0.1:" + port + "/post");
			post.AddParam("name", "ring");
			post.AddParam("level", "3");
			post.Addheader("X-Token", "def");
			Assert.Equal("POST def name=ring&level=3", Request(post));

			WebRequest fail = new WebRequest();
			fail.SetUrl("http://127.0.0.1:" + port + "/fail");
			// On /fail the listener returns status 500 with no body. For a failed status the stub
			// WWW sets error to the code and then the reason, and the test expects that text to
			// reach the callback.
			Assert.StartsWith("500", Request(fail));
		}
		finally
		{
			listener.Stop();
		}
		// With the listener stopped the connection fails, and the stub catches the exception into
		// error, which must reach the callback as non-empty text.
		WebRequest refused = new WebRequest();
		refused.SetUrl("http://127.0.0.1:" + port + "/");
		Assert.False(string.IsNullOrEmpty(Request(refused)));
	}

	[Fact]
	public void ExpressionNodesGiveTheirValueAndText()
	{
		Number x = new Number(2);
		IValue sum = new OperationSum(x, new OperationSum(new Number(3), new Number(4)));
		IValue product = new OperationProduct(x, new Number(5));
		IValue power = new OperationPower(x, new Number(3));
		IValue negate = new OperationNegate(x);
		IValue reciprocal = new OperationReciprocal(x);
		Assert.Equal("( 2 + 3 + 4 )", sum.ToString());
		Assert.Equal("( 2 * 5 )", product.ToString());
		Assert.Equal("( 2^3 )", power.ToString());
		Assert.Equal("( -2 )", negate.ToString());
		Assert.Equal("( 1/2 )", reciprocal.ToString());
		// The nodes read x when asked, so after x is set to 4: 4 + 3 + 4 = 11, 4 × 5 = 20, 4^3 =
		// 64, -4 and 1/4 = 0.25.
		x.Value = 4;
		Assert.Equal(new[] { 11.0, 20.0, 64.0, -4.0, 0.25 }, new[] { sum.Value, product.Value, power.Value, negate.Value, reciprocal.Value });
	}

	[Fact]
	public void ExpressionNodesFollowTheirErrorRules()
	{
		Assert.Equal(0.0, new OperationSum().Value);
		Assert.Throws<InvalidOperationException>(() => new OperationProduct().Value);
		// A negative base to a fractional power gives NaN rather than the real cube root -2, and a
		// reciprocal of zero gives positive infinity.
		Assert.True(double.IsNaN(new OperationPower(new Number(-8), new Number(1.0 / 3)).Value));
		Assert.True(double.IsPositiveInfinity(new OperationReciprocal(new Number(0)).Value));
	}

	[Fact]
	public void SceneComponentsDoTheirWork()
	{
		GameObject delayed = new GameObject("Delayed");
		delayed.AddComponent<DelayDestroy>().Delay = 0.5f;
		GameObject kept = new GameObject("Kept");
		kept.AddComponent<DontDestroyOnLoad>();
		Text text = new GameObject("Fading").AddComponent<Text>();
		text.gameObject.AddComponent<TextFadeEffect>();
		new GameObject("Fps").AddComponent<FPSDisplay>();
		// The shape is built inactive and its ColorName is set before it is activated, so RedDead
		// is already in place when the object turns on.
		GameObject shape = new GameObject("Shape");
		shape.SetActive(false);
		shape.AddComponent<MeshFilter>();
		shape.AddComponent<MeshRenderer>();
		shape.AddComponent<BlockShapeEditor>().ColorName = eBlockMaterial.RedDead;
		shape.SetActive(true);
		GameObject generator = new GameObject("Generator");
		generator.AddComponent<ShapeGenerator>();

		Frames(2);
		// DontDestroyOnLoad and TextFadeEffect remove themselves after doing their work, while
		// their objects stay.
		Assert.Null(kept.GetComponent<DontDestroyOnLoad>());
		Assert.True(kept != null);
		Assert.Null(text.GetComponent<TextFadeEffect>());
		Assert.Contains(GUI.Labels, label => label.EndsWith(" fps)"));
		Assert.Equal("Cube", shape.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Equal("RedDead", shape.GetComponent<MeshRenderer>().sharedMaterial.name);
		Assert.False(generator.activeSelf);
		Assert.True(delayed != null);
		Frames(60);
		Assert.True(delayed == null);
		Assert.InRange(text.color.a, 0.5f, 1f);
	}

	[Fact]
	public void SingletonsFindCreateOrKeepTheirInstance()
	{
		FoundThing found = new GameObject("Found").AddComponent<FoundThing>();
		Assert.Same(found, FoundThing.instance);
		// With no instance in the scene, the singleton makes one on a new object named
		// [@CreatedThing].
		Assert.Equal("[@CreatedThing]", CreatedThing.instance.name);

		ManualThing first = new GameObject("First").AddComponent<ManualThing>();
		ManualThing second = new GameObject("Second").AddComponent<ManualThing>();
		Assert.Same(first, ManualThing.instance);
		// Destroying the second one leaves the first as the instance, and destroying the first,
		// once a frame has passed, leaves none.
		UnityEngine.Object.Destroy(second.gameObject);
		Frames(1);
		Assert.Same(first, ManualThing.instance);
		UnityEngine.Object.Destroy(first.gameObject);
		Frames(1);
		Assert.Null(ManualThing.instance);
	}

	[Fact]
	public void AdsManagerCallsReachTheirCallbacksAndSave()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		AdsManager ads = SingletonMono<AdsManager>.instance;
		ads.SetData(string.Empty);
		string heard = string.Empty;
		Action<bool> available = result => heard += result;
		ads.RegisterAdsVideoAvaiable(available);
		ads.OnAdsAvalable(true);
		ads.UnregisterAdsVideoAvaiable(available);
		ads.OnAdsAvalable(false);
		ads.AdsViewedEvent += () => heard += " viewed";
		ads.ShowVideo(error => heard += " " + error);
		Assert.Equal("True None viewed", heard);
		Assert.Equal(1, ads.TotalAdsViewed);

		ads.RegisterSaveData();
		ads.PurchaseRemoveAds();
		Singleton<SaveGameManager>.instance.Save(true, false);
		// SetData with empty text resets the state between save and load, so only the saved data
		// can turn removed ads back on.
		ads.SetData(string.Empty);
		Singleton<SaveGameManager>.instance.Load(true, false);
		Assert.True(ads.IsAdsRemoved());
	}

	[Fact]
	public void CheatLevelIsShownAndDestroyRingScoresEveryNormalBlock()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Scene.Build();
		Frames(216);
		Engine.Tap();
		// The expected score starts from the 3 points (1 + 2) of level 1's first shot, reached by
		// these frames and the tap.
		Frames(30);
		Singleton<GameData>.instance.CheatLevel(7);
		Assert.Equal("Level 7", Active("LevelText").GetComponent<Text>().text);

		// The shot broke the ring's last block, so the ring completes before the loop ends.
		ManualSingletonMono<RingManager>.instance.DestroyRing();
		// After the cheat, DestroyRing scores each of the six blocks left at the level, 7: 3 + 42
		// = 45. One of the two rings gives progress 0.5.
		Assert.Equal(3 + 6 * 7, Singleton<GameData>.instance.CurrentScore);
		Assert.Equal(0.5f, ManualSingletonMono<RingManager>.instance.CurrentProgress);
		Assert.Equal(8, Engine.Objects.Count(go => go.name == "Break(Clone)" && go.activeInHierarchy));
	}
}
