using System;
using System.Linq;
using ElnoVikServer;
using IxdeVex.Views.BottomNav;
using Xamarin.Forms;
using Xamarin.Forms.Host;
using Xunit;

namespace IxdeVex.Tests
{
	// Issue 7: the Groups tab ("Manage Groups") and its pages AddNewGroup, GroupMembers, AddMembersToGroup.
	// Every test works on its own users and groups, so the seed groups (ama.owusu's "Church Choir") stay as they are.
	public class GroupsTests
	{
		static Group NewGroup(User owner, string name, params User[] members)
		{
			var g = new Group { GroupId = Guid.NewGuid(), CreatedBy = owner.UserId, GroupName = name, CreatedDate = DateTime.Now };
			g.Members.AddRange(members.Select(m => new GroupMember { Id = Guid.NewGuid(), ClientId = m.UserId, CreatedDate = DateTime.Now }));
			lock (Phone.Store.Sync)
				Phone.Store.Groups.Add(g);
			return g;
		}

		static Group Stored(Guid groupId)
		{
			lock (Phone.Store.Sync)
				return Phone.Store.Groups.FirstOrDefault(g => g.GroupId == groupId);
		}

		// Logs the owner in and opens the Groups tab.
		static HostScreen OpenGroups(User owner)
		{
			var screen = Phone.LogIn(owner.Username, owner.Pin);
			screen.Execute("tab 4");
			Phone.Until(() => HostScreen.TopPage is SettingsPage && screen.Text.Contains("Manage your groups"));
			return screen;
		}

		// The usernames a list on the page on top shows.
		static string[] Names(string list)
		{
			return ((Page)HostScreen.TopPage).FindByName<ListView>(list).ItemsSource.Cast<AppUser>().Select(u => u.Username).ToArray();
		}

		[Fact]
		public void GroupsTabListsMyGroupsWithCountsAndPullToRefreshReloadsAndStops()
		{
			var owner = Phone.NewUser("zz.owner.");
			NewGroup(owner, "Altos", Phone.NewUser("zz.a1."), Phone.NewUser("zz.a2."));
			var screen = OpenGroups(owner);
			Assert.Contains("Altos | 2 members", screen.Text);
			Assert.DoesNotContain("Church Choir", screen.Text);

			NewGroup(owner, "Basses", Phone.NewUser("zz.b1."));
			screen.Execute("refresh groupGrid");
			Phone.Until(() => screen.Text.Contains("Basses | 1 member"));
			Assert.False(((SettingsPage)HostScreen.TopPage).FindByName<ListView>("groupGrid").IsRefreshing);
			Assert.DoesNotContain("(refreshing)", screen.Text);
		}

		[Fact]
		public void NewGroupTakesANameAndMembersPickedBySearchAddAndRemove()
		{
			var owner = Phone.NewUser("zz.owner.");
			var tenor = Phone.NewUser("zz.tenor.");
			var bass = Phone.NewUser("zz.bass.");
			var screen = OpenGroups(owner);
			screen.Execute("tap New Group");
			Phone.Until(() => HostScreen.TopPage is AddNewGroup && screen.Text.Contains(tenor.Username));
			Assert.DoesNotContain(owner.Username, Names("usersGrid"));

			var name = ((AddNewGroup)HostScreen.TopPage).FindByName<Entry>("TitleTxt");
			var border = (VisualElement)name.Parent;
			name.Focus();
			Assert.Equal(Application.Current.Resources["PrimaryColor"], border.GetType().GetProperty("BorderColor").GetValue(border));
			screen.Execute("type TitleTxt Tenors");
			Assert.Equal(Application.Current.Resources["Gray-300"], border.GetType().GetProperty("BorderColor").GetValue(border));

			screen.Execute("type userSearchTxt " + tenor.Username);
			screen.Execute("tap Add");
			screen.Execute("type userSearchTxt " + bass.Username);
			screen.Execute("tap Add");
			screen.Execute("type beneficiarySearchTxt " + bass.Username);
			screen.Execute("tap Remove");
			// the members' search is cleared: the removed user is gone from it, the other member shows again
			Assert.Equal(new[] { tenor.Username }, Names("beneficiaryUsersGrid"));

			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "New group created");
			Phone.Until(() => HostScreen.TopPage is SettingsPage && screen.Text.Contains("Tenors | 1 member"));
			Group made;
			lock (Phone.Store.Sync)
				made = Phone.Store.Groups.Single(g => g.CreatedBy == owner.UserId);
			Assert.Equal("Tenors", made.GroupName);
			Assert.Equal(new[] { tenor.UserId }, made.Members.Select(m => m.ClientId));
		}

		[Fact]
		public void GroupIsRenamedThroughThePromptAndDeletedAfterTheConfirmSheet()
		{
			var owner = Phone.NewUser("zz.owner.");
			var group = NewGroup(owner, "Sopranos", Phone.NewUser("zz.s1."));
			var screen = OpenGroups(owner);

			screen.Execute("tap editBtn");
			Assert.Equal("Edit group name", HostScreen.PendingPrompt.Title);
			screen.Execute("Altos & Sopranos");
			Phone.Alert(screen, null, "group name edited");
			Phone.Until(() => screen.Text.Contains("Altos & Sopranos | 1 member"));
			Assert.Equal("Altos & Sopranos", Stored(group.GroupId).GroupName);

			screen.Execute("tap deleteBtn");
			Assert.Contains("Delete group? Altos & Sopranos", HostScreen.ShowPrompt(HostScreen.PendingPrompt));
			screen.Execute("Yes, delete");
			Phone.Alert(screen, null, "group deleted");
			Phone.Until(() => !screen.Text.Contains("Altos & Sopranos"));
			Assert.Null(Stored(group.GroupId));
		}

		[Fact]
		public void GroupMembersShowPlansAndAreRemovedAfterConfirmAndAddedFromNonMembers()
		{
			var owner = Phone.NewUser("zz.owner.");
			var alto = Phone.NewUser("zz.alto.");
			var bass = Phone.NewUser("zz.bass.", 3);
			var group = NewGroup(owner, "Quartet", alto, bass);
			var screen = OpenGroups(owner);

			screen.Execute("row groupGrid 1");
			Phone.Until(() => HostScreen.TopPage is GroupMembers && screen.Text.Contains(bass.Username));
			Assert.Contains(alto.Username + " | BASIC", screen.Text);
			Assert.Contains(bass.Username + " | PREMIUM", screen.Text);

			screen.Execute("tap Remove");
			Assert.Contains("Remove member from group? " + alto.Fname + " " + alto.Lname, HostScreen.ShowPrompt(HostScreen.PendingPrompt));
			screen.Execute("Yes, remove");
			Phone.Alert(screen, null, "member removed from group");
			Assert.Contains("Quartet-1 Member", screen.Text);
			Assert.DoesNotContain(alto.Username, screen.Text);
			Assert.Equal(new[] { bass.UserId }, Stored(group.GroupId).Members.Select(m => m.ClientId));

			screen.Execute("tap Add more members");
			Phone.Until(() => HostScreen.TopPage is AddMembersToGroup && screen.Text.Contains(alto.Username));
			Assert.DoesNotContain(bass.Username, Names("usersGrid"));
			Assert.DoesNotContain(owner.Username, Names("usersGrid"));
			screen.Execute("type userSearchTxt " + alto.Username);
			screen.Execute("tap Add");
			screen.Execute("tap Continue");
			Phone.Alert(screen, null, "1 member added to group");
			Phone.Until(() => HostScreen.TopPage is SettingsPage && screen.Text.Contains("Quartet | 2 members"));
			Assert.Contains(alto.UserId, Stored(group.GroupId).Members.Select(m => m.ClientId));
		}

		[Fact]
		public void GroupPagesRefuseMissingNameOrMembersEmptyOrTakenNamesAndKeepAMemberTheServerRefused()
		{
			var owner = Phone.NewUser("zz.owner.");
			var alto = Phone.NewUser("zz.alto.");
			var group = NewGroup(owner, "Choir", alto);
			NewGroup(owner, "Duet", alto);
			var screen = OpenGroups(owner);

			// new group: no name, then no member, then a name the owner already has
			screen.Execute("tap New Group");
			Phone.Until(() => HostScreen.TopPage is AddNewGroup && screen.Text.Contains(alto.Username));
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Missing group name");
			screen.Execute("type TitleTxt choir");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "Select at least one group member");
			screen.Execute("type userSearchTxt " + alto.Username);
			screen.Execute("tap Add");
			screen.Execute("tap continueBtn");
			Phone.Alert(screen, null, "You already have a group named choir");
			screen.Execute("back");
			Phone.Until(() => HostScreen.TopPage is SettingsPage);

			// rename: an empty name does nothing, a taken one is refused by the server
			screen.Execute("tap editBtn");
			screen.Execute("");
			Assert.Null(HostScreen.PendingPrompt);
			screen.Execute("tap editBtn");
			screen.Execute("Duet");
			Phone.Alert(screen, null, "You already have a group named Duet");
			Assert.Equal("Choir", Stored(group.GroupId).GroupName);

			// add members: none chosen
			screen.Execute("row groupGrid 1");
			Phone.Until(() => HostScreen.TopPage is GroupMembers && screen.Text.Contains(alto.Username));
			screen.Execute("tap Add more members");
			Phone.Until(() => HostScreen.TopPage is AddMembersToGroup);
			screen.Execute("tap Continue");
			Phone.Alert(screen, null, "Select at least one beneficiary");
			screen.Execute("back");

			// remove while offline: an error, and the member stays
			Phone.Until(() => HostScreen.TopPage is GroupMembers);
			screen.Execute("offline");
			screen.Execute("tap Remove");
			screen.Execute("Yes, remove");
			Phone.Alert(screen, "Error!", "Connection error");
			screen.Execute("online");

			// remove: the server no longer has the member → error, and the member stays listed
			Phone.Until(() => HostScreen.TopPage is GroupMembers);
			lock (Phone.Store.Sync)
				Stored(group.GroupId).Members.Clear();
			screen.Execute("tap Remove");
			screen.Execute("Yes, remove");
			Phone.Alert(screen, null, "Member not found in Choir");
			Assert.Contains(alto.Username, screen.Text);
			Assert.Single(((GroupMembers)HostScreen.TopPage).Members);
		}
	}
}
