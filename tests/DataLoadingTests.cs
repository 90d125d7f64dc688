/*
 * Checks that level, localisation and atlas data load from the shipped Resources folder, and that
 * missing or broken files give null and log messages. Each test starts from Player.Reset with the
 * log captured in a StringWriter. Dispose restores the data path and console log, so later tests
 * read the shipped assets again.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// P10: LevelData, LocData and AtlasData read from 001_Assets/Resources; XDocumentParser keeps the camera.
public class DataLoadingTests : IDisposable
{
	/// <summary>
	/// Read before any test runs, because BrokenFilesAreReportedAndGiveNoData points dataPath at a
	/// temp folder and Dispose must put the shipped path back.
	/// </summary>
	readonly string shippedData = Player.dataPath;
	readonly StringWriter log = new StringWriter();

	public DataLoadingTests()
	{
		// Also clears the Resources cache, so an asset loaded by an earlier test, or from another
		// dataPath, is not handed back.
		Player.Reset();
		Player.log = log;
	}

	public void Dispose()
	{
		Player.dataPath = shippedData;
		Player.log = Console.Out;
	}

	[Fact]
	public void ShippedLevelLocalisationAndAtlasLoad()
	{
		LevelData level = LevelData.LoadLevelInfo("Levels/room_1/Level_101");
		Assert.Equal("Levels/room_1/Level_101", level.levelPath);
		Assert.NotNull(level.levelXmlData.info);
		Assert.Contains(level.levelXmlData.obj, o => o.type == "character");
		Assert.Contains(level.levelXmlData.obj, o => o.type == "finish");

		LocData loc = LocData.LoadLocInfo("Localization/en");
		Assert.Equal("OK", loc.locXmlData.str.Single(s => s.key == "bt_ok").val);

		AtlasData atlas = AtlasData.LoadAtlasInfo("tex/_tpack/andr_hi/texpack_0t");
		Assert.NotEmpty(atlas.atlasXmlData.sprite);
		Assert.All(atlas.atlasXmlData.sprite, s => Assert.True(s.w > 0 && s.h > 0));
		Assert.DoesNotContain("Error", log.ToString());
	}

	[Fact]
	public void MissingFilesGiveNothing()
	{
		// Resources.Load gives null when no file matches, and these loaders return null without
		// logging an error.
		Assert.Null(LevelData.LoadLevelInfo("Levels/room_9/Level_999"));
		Assert.Null(AtlasData.LoadAtlasInfo("tex/_tpack/nowhere/texpack_0t"));
		Assert.DoesNotContain("Error", log.ToString());
		// LocData has no check for a missing file: it fails inside its try and says so.
		Assert.Null(LocData.LoadLocInfo("Localization/xx"));
		Assert.Contains("Load level error!", log.ToString());
	}

	[Fact]
	public void BrokenFilesAreReportedAndGiveNoData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "gj_broken_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Resources"));
		// The element is never closed, so parsing the file fails.
		File.WriteAllText(Path.Combine(dir, "Resources", "broken.xml"), "<level><info br_l=\"x\"");
		Player.dataPath = dir;

		Assert.Null(LevelData.LoadLevelInfo("broken"));
		Assert.Contains("Load level error!", log.ToString());
		Assert.Null(AtlasData.LoadAtlasInfo("broken"));
		Assert.Contains("Load atlas error!", log.ToString());
		Assert.Null(LocData.LoadLocInfo("broken"));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void XDocumentParserKeepsTheCameraOfItsObject()
	{
		GameObject withCamera = new GameObject("ui_camera");
		Camera camera = withCamera.AddComponent<Camera>();
		withCamera.AddComponent<XDocumentParser>();
		Assert.Same(camera, XDocumentParser.orthoCamera);

		// This object has no Camera, and orthoCamera must still be the camera set up above.
		new GameObject("plain").AddComponent<XDocumentParser>();
		Assert.Same(camera, XDocumentParser.orthoCamera);
	}
}
