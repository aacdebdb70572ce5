// Stand-in for the ElnoVik backend (/api/App/*): app users, groups and their members.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace ElnoVikServer
{
	public class NewGroupBody
	{
		public Guid CreatedBy { get; set; }
		public string GroupName { get; set; }
		public List<Guid> MemberIdList { get; set; }
	}

	public class AddMembersBody
	{
		public Guid GroupId { get; set; }
		public List<Guid> NewMembers { get; set; }
	}

	public static class GroupApi
	{
		static Group Find(Store s, Guid id)
		{
			return s.Groups.FirstOrDefault(g => g.GroupId == id);
		}

		static int AddMembers(Store s, Group g, IEnumerable<Guid> ids)
		{
			int added = 0;
			foreach (var id in (ids ?? Enumerable.Empty<Guid>()).Distinct())
			{
				if (s.FindUser(id) != null && !g.Members.Any(m => m.ClientId == id))
				{
					g.Members.Add(new GroupMember { Id = Guid.NewGuid(), ClientId = id, CreatedDate = DateTime.Now });
					added++;
				}
			}
			return added;
		}

		public static void Map(WebApplication app)
		{
			Api.Get(app, "GetAppUsers", (s, c) => s.Users.Where(u => !u.AccountSuspended && u.DeleteRequested == null).OrderBy(u => u.Username)
				.Select(u => new { u.UserId, u.Username, u.SubscriberTypeId, SubscriberTypeName = s.PlanName(u.SubscriberTypeId) }).ToList());

			Api.Get(app, "GetClientGroups", (s, c) =>
			{
				var client = Api.QG(c, "clientId");
				return s.Groups.Where(g => g.CreatedBy == client).OrderBy(g => g.GroupName)
					.Select(g => new { g.GroupId, g.GroupName, MemberCount = g.Members.Count }).ToList();
			});

			Api.Post<NewGroupBody>(app, "AddNewGroup", (s, b, c) =>
			{
				if (s.FindUser(b.CreatedBy) == null)
				{
					return Api.Fail("User not found");
				}
				string name = (b.GroupName ?? "").Trim();
				if (name.Length == 0)
				{
					return Api.Fail("The group needs a name");
				}
				if (s.Groups.Any(g => g.CreatedBy == b.CreatedBy && string.Equals(g.GroupName, name, StringComparison.OrdinalIgnoreCase)))
				{
					return Api.Fail("You already have a group named " + name);
				}
				var group = new Group { GroupId = Guid.NewGuid(), CreatedBy = b.CreatedBy, GroupName = name, CreatedDate = DateTime.Now };
				if (AddMembers(s, group, b.MemberIdList) == 0)
				{
					return Api.Fail("Add at least one member");
				}
				s.Groups.Add(group);
				return Api.Ok("Group " + name + " created with " + group.Members.Count + " members");
			});

			Api.Get(app, "EditGroupName", (s, c) =>
			{
				var g = Find(s, Api.QG(c, "groupId"));
				string name = Api.Q(c, "newName").Trim();
				if (g == null)
				{
					return Api.Fail("Group not found");
				}
				if (name.Length == 0)
				{
					return Api.Fail("The group needs a name");
				}
				if (s.Groups.Any(x => x != g && x.CreatedBy == g.CreatedBy && string.Equals(x.GroupName, name, StringComparison.OrdinalIgnoreCase)))
				{
					return Api.Fail("You already have a group named " + name);
				}
				g.GroupName = name;
				return Api.Ok("Group renamed to " + name);
			});

			Api.Get(app, "DeleteGroup", (s, c) =>
			{
				var g = Find(s, Api.QG(c, "groupId"));
				if (g == null)
				{
					return Api.Fail("Group not found");
				}
				s.Groups.Remove(g);
				return Api.Ok("Group " + g.GroupName + " deleted");
			});

			Api.Get(app, "GetGroupMembers", (s, c) =>
			{
				var g = Find(s, Api.QG(c, "groupId"));
				if (g == null)
				{
					return new List<object>();
				}
				return g.Members.Select(m => new { Member = m, User = s.FindUser(m.ClientId) }).Where(m => m.User != null)
					.OrderBy(m => m.User.Username)
					.Select(m => new
					{
						m.Member.Id, g.GroupId, m.Member.ClientId, m.Member.CreatedDate, MemberName = m.User.FullName, m.User.Username,
						SubscriptionTypeId = m.User.SubscriberTypeId, SubscriptionTypeName = s.PlanName(m.User.SubscriberTypeId)
					}).ToList();
			});

			Api.Post<AddMembersBody>(app, "AddMembersToGroup", (s, b, c) =>
			{
				var g = Find(s, b.GroupId);
				if (g == null)
				{
					return Api.Fail("Group not found");
				}
				int added = AddMembers(s, g, b.NewMembers);
				return added > 0 ? Api.Ok(added + " members added to " + g.GroupName) : Api.Fail("No new member to add");
			});

			Api.Get(app, "RemoveMemberFromGroup", (s, c) =>
			{
				var g = Find(s, Api.QG(c, "groupId"));
				if (g == null)
				{
					return Api.Fail("Group not found");
				}
				var member = Api.QG(c, "memberId");
				int removed = g.Members.RemoveAll(m => m.ClientId == member || m.Id == member);
				return removed > 0 ? Api.Ok("Member removed from " + g.GroupName) : Api.Fail("Member not found in " + g.GroupName);
			});
		}
	}
}
