using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Profiles on disk through WbProfileManager: a restorable object's values saved as a debug build's plain XML and read back, an unreadable file, a deleted profile.</summary>
public class SaveTests
{
	/// <summary>A start of the player: the administration's Awake (settings; fakeDebug saves plain XML) and the profiles its Start loads from disk.</summary>
	static void boot(bool debug = false)
	{
		GameObject go = new GameObject("Administration");
		go.SetActive(false);
		go.AddComponent<WbAdministration>().fakeDebug = debug;
		go.SetActive(true);
		WbProfileManager.loadProfiles();
	}

	/// <summary>A new profile in a slot, as the start screen makes one.</summary>
	static void create(int slot, string name)
	{
		WbProfileManager.setProfile(slot, WbProfileManager.createProfile(slot, name));
	}

	static WbPlayerManager player()
	{
		WbPlayerManager player = new GameObject("PlayerManager").AddComponent<WbPlayerManager>();
		player.restorableObjectId = "playerManager";
		return player;
	}

	[Fact]
	public void playerMoneyComesBackFromTheProfileADebugBuildSavesAsPlainXml()
	{
		Frames.fresh();
		boot(true);
		create(0, "Bob");
		WbProfileManager.loadProfileData(0);
		WbPlayerManager first = player();
		Assert.False(first.registerObject());
		first.playerMoney = 1234;
		WbAdministration.gameStarted = true;
		WbProfileManager.saveProfile();

		// The next start reads the profile from disk; the slot's player manager gets its money back.
		Frames.restart();
		boot(true);
		WbProfileManager.loadProfileData(0);
		Assert.True(player().registerObject());
		Assert.Equal(1234, WbPlayerManager.getPlayerMoney());
		Assert.Contains("playerManager", File.ReadAllText(Assert.Single(Directory.GetFiles(WbSystemSettings.getSavegamePath()))));
	}

	[Fact]
	public void unreadableFileIsSkippedAndTheOthersLoad()
	{
		Frames.fresh();
		boot();
		create(0, "Bob");
		create(2, "Ann");
		// An empty file and a plain XML profile (as a debug build saves it); the folder's order decides which is read first.
		File.WriteAllText(WbSystemSettings.getSavegamePath() + "empty.xml", "");
		File.WriteAllText(WbSystemSettings.getSavegamePath() + "plain.xml", "<profile><slot>1</slot></profile>");
		WbProfileManager.loadProfiles();
		Assert.Equal("Bob", WbProfileManager.getProfile(0).getProfileName());
		Assert.Null(WbProfileManager.getProfile(1));
		Assert.Equal("Ann", WbProfileManager.getProfile(2).getProfileName());
	}

	[Fact]
	public void deletedProfileIsGoneFromDiskAndSlot()
	{
		Frames.fresh();
		boot();
		create(0, "Bob");
		create(1, "Ann");
		// The profile in play is deleted: saved after that, nothing is written.
		WbProfileManager.loadProfileData(0);
		WbProfileManager.deleteProfile(0);
		WbProfileManager.saveProfile();
		Assert.Null(WbProfileManager.getCurrentProfile());
		Assert.Null(WbProfileManager.getProfile(0));
		Assert.Single(Directory.GetFiles(WbSystemSettings.getSavegamePath()));

		WbProfileManager.loadProfiles();
		Assert.Null(WbProfileManager.getProfile(0));
		Assert.Equal("Ann", WbProfileManager.getProfile(1).getProfileName());
	}
}
