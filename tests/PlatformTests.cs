// Issues 8 and 11: the console save path (J2 with an XboxOneManager), the post-processing material cache (J25)
// and the wheel sample (J27). The streaming install (J24) is in StreamingInstallTests.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void ConsoleSettingsSavedByTheGameReachThePlatformAndTheNextBoot()
	{
		TestHost.Reset();
		BootScene.Start(null, typeof(XboxOneManager));	// a console's boot: the Xbox One platform in place of Steam
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		MenuManager.Instance.SetMusicVolume(1);
		MenuManager.Instance.SetPointsPerSet(0);
		DataManager.Instance.SaveGame();
		PlatformManager<XboxOneManager> oPlatform = PlatformService.Current;
		MatchTests.FramesUntil(() => File.Exists(Path.Combine(Application.persistentDataPath, "XboxOne", DataManager.SAVEDATA_FILENAME)), 300);
		Assert.False(oPlatform.IsBusy());
		Assert.False(File.Exists(BootScene.SavePath));	// nothing on the PC path

		BootScene.Start(null, typeof(XboxOneManager));	// the next boot, on the same storage
		Assert.True(DataManager.Instance.IsLoadDone());
		Assert.Equal(0.1f, DataManager.Instance.m_saveData.m_musicVolume, 4);
		Assert.Equal(11, GameCommon.Instance.Points);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MaterialFactoryCachesOneMaterialPerShaderUntilDisposed()
	{
		TestHost.Reset();
		MaterialFactory oFactory = new MaterialFactory();
		Material oBloom = oFactory.Get("Hidden/Post FX/Bloom");
		Assert.Same(Shader.Find("Hidden/Post FX/Bloom"), oBloom.shader);
		Assert.Equal("PostFX - Bloom", oBloom.name);
		Assert.Equal(HideFlags.DontSave, oBloom.hideFlags);
		Assert.Same(oBloom, oFactory.Get("Hidden/Post FX/Bloom"));
		Assert.NotSame(oBloom, oFactory.Get("Hidden/Post FX/Fog"));
		// An unknown shader throws each time: nothing was cached for it
		Assert.Throws<ArgumentException>(() => oFactory.Get("Hidden/Post FX/Missing"));
		Assert.Throws<ArgumentException>(() => oFactory.Get("Hidden/Post FX/Missing"));

		oFactory.Dispose();
		Assert.True(oBloom == null);
		Material oNew = oFactory.Get("Hidden/Post FX/Bloom");
		Assert.True(oNew != null);
		Assert.NotSame(oBloom, oNew);
	}

	[Fact]
	public void WheelSpinsAboutItsLocalXWhileAnArrowIsHeldAndFeedsTheShader()
	{
		TestHost.Reset();
		GameObject oBlur = new GameObject("motion vectors");
		MeshRenderer oRenderer = oBlur.AddComponent<MeshRenderer>();
		oRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
		GameObject oWheel = TestHost.Inactive("wheel");
		oWheel.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Rigidbody oBody = oWheel.AddComponent<Rigidbody>();
		ExampleWheelController oController = oWheel.AddComponent<ExampleWheelController>();
		oController.acceleration = 60f;
		oController.motionVectorRenderer = oRenderer;
		oWheel.SetActive(true);

		Input.PressKey(KeyCode.UpArrow);
		TestHost.Frames(10);
		// 60 rad/s² for 1/6 s, about the wheel's own -X (the world's +X here)
		Assert.True(Vector3.Distance(oWheel.transform.right * -10f, oBody.angularVelocity) < 1e-3f);
		Assert.Equal(-0.1f, oRenderer.material.GetFloat("_MotionAmount"), 4);

		TestHost.Frames(200);
		Assert.Equal(100f, oBody.angularVelocity.magnitude, 3);
		Assert.Equal(-0.25f, oRenderer.material.GetFloat("_MotionAmount"));

		Input.ReleaseKey(KeyCode.UpArrow);
		Input.PressKey(KeyCode.DownArrow);
		TestHost.Frames(60);
		Assert.Equal(40f, oBody.angularVelocity.x, 3);
	}
}
