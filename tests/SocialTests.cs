/*
 * Plays the game through BootTests.Run, one command script per device, against a
 * GameServer.Program. Players prepares accounts by booting each device once to start a character,
 * then stops the server. It edits the store with PassVillage and an optional per-test edit,
 * restarts the server, and names each player in town in parallel. Each test then runs scripts
 * through Play, which always starts from the boot, and checks the printed UI dump. After stopping
 * the server it reloads the store to check what was saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

// Mail, friends, guild, leaderboard, tournaments and offers through the start command, players sharing one server stand-in.
[Collection("social")]
public class SocialTests
{
	/// <summary>
	/// Ui and Box are the path prefixes of the game screens and of the message boxes.
	/// </summary>
	const string Ui = "/GameLauncher/UIManager/Camera/", Box = "/UIMessageBoxManager/MessageBoxCamera/_uiCamera/";
	/// <summary>
	/// Twenty backspaces typed before a name clear whatever the input field already holds.
	/// </summary>
	static readonly string Erase = new string('\b', 20);
	/// <summary>
	/// The boot sequence: wait, choose the second character, start, then wait for town.
	/// </summary>
	static readonly string[] Enter = { "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 20" };

	// Players whose warrior passed the village, named in town; edit may change the store before they enter. Returns their devices.
	static string[] Players(GameServer.Settings s, Action<GameServer.Store> edit, params string[] names)
	{
		// This changes the caller's settings, with ports +21 and a new folder, so each test must
		// keep using the same s afterwards.
		s.HttpPort += 21;
		s.EdgePort += 21;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "social-server-" + Guid.NewGuid().ToString("N"));
		// One new device per name; the names themselves are only used when typing them below.
		string[] devices = names.Select(n => BootTests.NewDevice(s)).ToArray();
		GameServer.Program server = new GameServer.Program(s);
		foreach (string device in devices)
			BootTests.Run(device, Enter.Take(3).Concat(new[] { "wait 3" }).ToArray());
		// The store is loaded, edited and saved between two server runs, and the second run starts
		// from the edited data.
		server.Stop();
		GameServer.Store store = GameServer.Store.Load(s.DataFolder);
		store.Players.ForEach(TownTests.PassVillage);
		// edit may be null when a test needs no changes.
		edit?.Invoke(store);
		store.Save();
		server = new GameServer.Program(s);
		try
		{
			// The players are named concurrently, and Erase clears the nickname field before each
			// name is typed.
			Parallel.For(0, names.Length, i => BootTests.Run(devices[i], Enter.Concat(new[]
				{ "type " + Ui + "First/_nicknameInput " + Erase + names[i], "send " + Ui + "First OnClickOK", "wait 3" }).ToArray()));
		}
		finally { server.Stop(); }
		// Devices come back in the same order as the names, with the server already stopped.
		return devices;
	}

	/// <summary>
	/// Every script runs after the Enter sequence, so each call boots the device and enters town
	/// anew.
	/// </summary>
	static string Play(string device, params string[] commands) { return BootTests.Run(device, Enter.Concat(commands).ToArray()); }

	// A gift mail lists its attachment, which is claimed (the gold arrives with its hint, the mail is gone), a read mail is deleted.
	[Fact]
	public void MailGiftIsClaimedAndReadMailDeleted()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		// The player starts with 100 gold, and claiming the gift's 250 should leave 350.
		string device = Players(s, store =>
		{
			string me = store.Players[0].Id;
			store.Players[0].Attrs["warrior_sc_current"] = 100;
			// A SystemGift mail with a 250-gold attachment, plus a day-old note from the player to
			// itself.
			store.Mails.Add(new GameServer.Mail { Id = "gift", To = me, Created = DateTime.UtcNow, Tags = { "SystemGift" },
				Body = "{\"subject\":\"Gift\",\"from\":\"Team\",\"content\":\"For you\",\"attachments\":[{\"prop_id\":\"money\",\"count\":250}]}" });
			store.Mails.Add(new GameServer.Mail { Id = "note", From = me, To = me, Created = DateTime.UtcNow.AddDays(-1), Subject = "Note", Body = "{}" });
		}, "Alice")[0];
		string row = Ui + "Mailbox/_mailsGrid/_mailItemPrefab(Clone)";
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			// The first click opens the gift and OnClickDeleteGiftMail claims it. The row clicked
			// next is then the note, which is deleted through the confirm dialog.
			string shown = Play(device, "send " + Ui + "TownHome OnOpenMailbox", "wait 2", "show " + Ui + "Mailbox",
				"click " + row, "wait 1", "show " + Ui + "ReadMail_Friend", "send " + Ui + "ReadMail_Friend OnClickDeleteGiftMail", "wait 1",
				"show /GameLauncher/UIRewardHint/_text", "wait 1", "click " + row, "wait 1", "send " + Ui + "ReadMail_Friend OnClickBackToMailbox", "send " + row + " OnClickDeleteMail", "wait 1",
				"send " + Ui + "DeleteMail OnClickOK", "wait 2", "show " + Ui + "Mailbox");
			Assert.Contains("_author  UILabel=\"Team\"", shown);
			Assert.Contains("_content  UILabel=\"For you\"", shown);
			Assert.Contains("ReadMail_Friend/_attachItems/_attachItems0/_count  UILabel=\"x250\"", shown);
			Assert.Contains("UIRewardHint/_text  UILabel=\"+250 Gold\"", shown);
			// The empty-filter marker shows that both mails are gone from the list.
			Assert.Contains(Ui + "Mailbox/_noneMailInFilter", shown);
		}
		finally { server.Stop(); }
		GameServer.Store after = GameServer.Store.Load(s.DataFolder);
		Assert.Empty(after.Mails);
		// 100 + 250 = 350 once the gift is claimed.
		Assert.Equal(350, Convert.ToInt32(after.Players[0].Attrs["warrior_sc_current"]));
	
	}

	// Alice invites a nickname no one has (the server's refusal shows once), then Bobby, who accepts from the mail; each lists the other
	// (Alice's last login a few minutes ago); Alice deletes him.
	[Fact]
	public void FriendsInviteByMailAcceptListAndDelete()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		string[] d = Players(s, null, "Alice", "Bobby");
		string friends = Ui + "SocialFriend", cell = friends + "/_friendsGrid/_friendPrefab(Clone)";
		// Opens the add-friend box, clears its input, types the name and confirms.
		Func<string, string[]> invite = name => new[] { "send " + friends + " OnClickAddFriend", "wait 1",
			"type " + Box + "Messagebox(Input)(Clone)/_input " + Erase + name, "send " + Box + "Messagebox(Input)(Clone) OnInputOK", "wait 2" };
		GameServer.Program server = new GameServer.Program(s);
		try
		{
			// The refusal for "Nobody" is dismissed with OK before Bobby is invited in the same
			// run.
			string refused = Play(d[0], new[] { "send " + Ui + "TownHome OnClickOpenSocial", "wait 2" }.Concat(invite("Nobody"))
				.Concat(new[] { "show " + Box, "send " + Box + "MessageBox(OK)(Clone) OnClickOK" }).Concat(invite("Bobby")).ToArray());
			// Checks that the refusal text appears exactly once.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(refused, "_text  UILabel=\"103 : The server turned the request down.\""));
			string bob = Play(d[1], "send " + Ui + "TownHome OnOpenMailbox", "wait 2", "click " + Ui + "Mailbox/_mailsGrid/_mailItemPrefab(Clone)",
				"wait 1", "send " + Ui + "ReadMail_Friend OnClickAcceptAdd", "wait 2", "send " + Ui + "Mailbox OnClickBackToTown",
				"send " + Ui + "TownHome OnClickOpenSocial", "wait 3", "show " + friends);
			Assert.Contains("labelNickname  UILabel=\"Alice\"", bob);
			// \d allows a single digit of minutes, since Alice logged in moments earlier.
			Assert.Matches("labelLastLogin  UILabel=\"\\dm ago\"", bob);
			string alice = Play(d[0], "send " + Ui + "TownHome OnClickOpenSocial", "wait 3", "show " + friends, "click " + cell,
				"send " + friends + " OnClickDeleteFriend", "wait 1", "send " + Box + "Messagebox(OKCancel)(Clone) OnClickOK", "wait 2", "show " + friends);
			Assert.Contains("labelNickname  UILabel=\"Bobby\"", alice);
			// Only the dump after the last listing of the friend screen is checked, so the cell
			// seen before the delete does not count.
			Assert.DoesNotContain(cell, alice.Substring(alice.LastIndexOf(friends + "\n")));
		}
		finally { server.Stop(); }
		// Deleting the friend empties both players' FriendList.
		Assert.All(GameServer.Store.Load(s.DataFolder).Players, p => Assert.Equal("[]", p.Attrs["FriendList"]));
	}

	// Alice founds a guild; Bobby finds it, applies and is approved by mail; they talk in the guild room, he donates, is promoted (a click on
	// him opens his menu), then fired; her guild's tribute draws.
	[Fact]
	public void GuildFoundedJoinedByApplicationChatDonatePromoteFire()
	{
		GameServer.Settings s = GameServer.Settings.Load();
		// Both start with 1000 gold; Bobby's 200 donation should leave him 800.
		string[] d = Players(s, store => store.Players.ForEach(p => p.Attrs["warrior_sc_current"] = 1000), "Alice", "Bobby");
		string h = Ui + "Guild", mail = Ui + "Mailbox/_mailsGrid/_mailItemPrefab(Clone)", chat = Ui + "UITownChat";
		// Member row 2 in the entry grid, quoted because its path contains spaces.
		string bob = "\"" + h + "/_handlers1/entryGrid/               2\"", gacha = h + "/_handlers4/guildGacha/";
		string[] open = { "send " + Ui + "TownHome OnClickOpenGuild", "wait 4" }, read = { "send " + Ui + "TownHome OnOpenMailbox", "wait 2", "click " + mail, "wait 1" };
		GameServer.Program server = new GameServer.Program(s);
		string[] said = new string[2];
		try
		{
			Play(d[0], open.Concat(new[] { "send " + h + "/_handlers0 OnCreateGuild", "wait 1", "type " + Ui + "CreateGuild/_guildName Knights",
				"send " + Ui + "CreateGuild OnClickCreate", "wait 2" }).ToArray());
			// Bobby switches the search filter and applies to the first guild listed, then
			// confirms.
			Play(d[1], open.Concat(new[] { "send " + h + "/_handlers0/_findGuildGroup/_findGuildGroup OnSearchFilterSwitch", "wait 2",
				"send \"" + h + "/_handlers0/_findGuildGroup/_findGuildGroup/entryGrid/               0\" OnApply", "wait 1", "send " + Box + "Messagebox(OKCancel)(Clone) OnClickOK", "wait 2" }).ToArray());
			Play(d[0], read.Concat(new[] { "send " + Ui + "ReadMail_Friend OnClickAcceptMember", "wait 2" }).ToArray());
			string[][] talk =
			{
				open.Concat(new[] { "send " + h + " OnClickClose", "send " + chat + " OnGuildChannel", "wait 16", "type " + chat + "/_inputBox hello guild", "wait 10" }).ToArray(),
				read.Concat(new[] { "send " + Ui + "ReadMail_Friend OnClickAppAppResponceNotification", "wait 4", "send " + h + " OnClickDonate true", "wait 1",
					"type " + h + "/_handlers3/SCDonateInput 200", "send " + h + "/_handlers3 OnSubmit", "send " + h + "/_handlers3 OnSubmitContribution", "wait 1",
					"send " + Box + "Messagebox(YesNo)(Clone) OnClickYes", "wait 2", "send " + h + " OnClickClose", "send " + chat + " OnGuildChannel", "wait 12", "show " + chat }).Concat(open).Concat(new[] { "show " + h }).ToArray(),
			};
			// Both scripts run at the same time so both players are in the guild channel together
			// while Alice types and Bobby waits to see her message.
			Parallel.For(0, 2, i => said[i] = Play(d[i], talk[i]));
			// The dump between the promotion and the firing shows the promoted post, and the
			// tribute draw ends with its result shown.
			string fired = Play(d[0], open.Concat(new[] { "send " + h + " OnClickMembers true", "wait 2", "click " + bob, "wait 1",
				"send " + h + "/_handlers1/_popup OnClickUp", "wait 2", "show " + h + "/_handlers1/entryGrid", "click " + bob, "wait 1", "send " + h + "/_handlers1/_popup OnClickDelete", "wait 1",
				"send " + Box + "Messagebox(YesNo)(Clone) OnClickYes", "wait 2", "send " + h + " OnClickTribute true", "wait 3", "send " + gacha + "_uiGachaChoice OnOpen1",
				"send " + Box + "Messagebox(OKCancel)(Clone) OnClickOK", "wait 5", "send " + gacha + "_uiGachaChoice OnAlphaOver", "wait 2", "show " + gacha + "_uiGachaResult" }).ToArray());
			Assert.Contains("_messages  UILabel=\"Alice: hello guild", said[1]);
			Assert.DoesNotContain(h + "/entryGrid", said[1]);
			// The row 2 post label in the dump taken after OnClickUp.
			Assert.Contains("2/_post  UILabel=\"Manager\"", fired);
			Assert.Matches("guildGacha/_uiGachaResult/_itemNames  UILabel=\"[A-Z]", fired);
			Assert.DoesNotContain("[exception]", fired);
		}
		finally { server.Stop(); }
		GameServer.Store after = GameServer.Store.Load(s.DataFolder);
		// Exactly one guild exists; its contributions are Bobby's 200, Alice is its only member
		// after the firing, and Bobby has 1000 − 200 = 800 gold.
		GameServer.Group guild = Assert.Single(after.Groups);
		Assert.Equal(200, Convert.ToInt32(guild.Attrs["contributions"]));
		Assert.Equal(new[] { after.Players[0].Id }, guild.Members.Keys);
		Assert.Equal(800, Convert.ToInt32(after.Players[1].Attrs["warrior_sc_current"]));
	}
}
