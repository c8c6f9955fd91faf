// Issue 8: the console save path (J2 with an XboxOneManager), the post-processing material cache (J25)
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
	public void ConsoleSavesQueueTheLatestPerFileAndReloadThroughThePlatform()
	{
		TestHost.Reset();
		BootScene.Start(null, typeof(XboxOneManager));	// a console's boot: the Xbox One platform in place of Steam
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(Scenes.MAINMENU, SceneManager.GetActiveScene().name);
		DataManager oData = DataManager.Instance;
		Assert.True(oData.IsLoadDone());
		SaveData oSave = oData.m_saveData;
		Assert.NotNull(oSave);

		PlatformManager<XboxOneManager> oPlatform = PlatformService.Current;
		oSave.m_matchesPlayed = 3;
		oPlatform.Save(oSave, DataManager.SAVEDATA_FILENAME);
		oSave.m_matchesPlayed = 7;
		oPlatform.Save(oSave, DataManager.SAVEDATA_FILENAME);
		Assert.True(oPlatform.IsBusy());
		TestHost.Frames(1);
		// One request was left, and it was written as it was serialised
		Assert.False(oPlatform.IsBusy());
		byte[] aWritten = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "XboxOne", DataManager.SAVEDATA_FILENAME));
		Assert.Equal(UnityUtils.getMemoryStreamOf(oSave).ToArray(), aWritten);

		oPlatform.Load(DataManager.SAVEDATA_FILENAME);
		oData.Reload();
		Assert.False(oData.IsLoadDone());
		TestHost.Frames(1);
		Assert.True(oData.IsLoadDone());
		Assert.NotSame(oSave, oData.m_saveData);
		Assert.Equal(7, oData.m_saveData.m_matchesPlayed);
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
