// Stand-in for the ElnoVik backend (/api/App/*): accounts, login, PINs, phone, devices, e-mail, SMS log.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ElnoVikServer
{
	public class SignUpBody
	{
		public string Fname { get; set; }
		public string Lname { get; set; }
		public string Email { get; set; }
		public string Username { get; set; }
		public string Phone { get; set; }
		public int CountryId { get; set; }
		public int ComposerId { get; set; }
		public int MusicLevel { get; set; }
		public int GenreId { get; set; }
		public string VerifyBy { get; set; }
	}

	public class PinBody
	{
		public Guid ClientId { get; set; }
		public string OldPin { get; set; }
		public string NewPin { get; set; }
	}

	public class SmsLogBody
	{
		public string Message { get; set; }
		public string ClientId { get; set; }
		public string Phone { get; set; }
		public bool IsSent { get; set; }
	}

	public static class AccountApi
	{
		/// <summary>The user as the app's SignUpModel.</summary>
		public static object UserDto(Store s, User u, string message = null)
		{
			return new
			{
				Error = false,
				Message = message,
				Id = 0,
				u.Fname,
				u.Lname,
				u.Email,
				u.Username,
				u.Phone,
				u.CountryId,
				u.ComposerId,
				u.MusicLevel,
				u.GenreId,
				CountryName = s.Countries.FirstOrDefault(x => x.Id == u.CountryId)?.Name,
				ComposerName = s.Composers.FirstOrDefault(x => x.Id == u.ComposerId)?.Name,
				MusicLevelName = s.MusicLevels.FirstOrDefault(x => x.Id == u.MusicLevel)?.Name,
				GenreName = s.Genres.FirstOrDefault(x => x.Id == u.GenreId)?.Name,
				u.UserId,
				SubscriberTypeName = s.PlanName(u.SubscriberTypeId),
				u.SubscriberTypeId,
				u.AccountSuspended,
				VerifyBy = (string)null
			};
		}

		static bool ValidPin(string pin)
		{
			return pin != null && Regex.IsMatch(pin, "^[0-9]{6}$") && pin != "000000";
		}

		public static void Map(WebApplication app)
		{
			Api.Get(app, "ValidateLogin", (s, c) =>
			{
				var u = s.FindUserByName(Api.Q(c, "username"));
				if (u == null || u.Pin != Api.Q(c, "password").Trim())
				{
					return Api.Fail("Invalid username or PIN");
				}
				return UserDto(s, u, u.AccountSuspended ? "Account suspended" : "Login successful");
			});

			Api.Post<SignUpBody>(app, "SignUp", (s, b, c) =>
			{
				if (string.IsNullOrWhiteSpace(b.Username) || string.IsNullOrWhiteSpace(b.Fname) || string.IsNullOrWhiteSpace(b.Lname))
				{
					return Api.Fail("First name, surname and username are required");
				}
				if (string.IsNullOrWhiteSpace(b.Phone) || Store.Digits(b.Phone).Length < 7)
				{
					return Api.Fail("A valid phone number is required");
				}
				if (!s.Countries.Any(x => x.Id == b.CountryId))
				{
					return Api.Fail("Unknown country");
				}
				if (s.FindUserByName(b.Username) != null)
				{
					return Api.Fail("Username " + b.Username.Trim() + " is already taken");
				}
				string phone = s.FullPhone(b.Phone, b.CountryId);
				if (s.Users.Any(x => Store.PhoneMatches(x.Phone, phone)))
				{
					return Api.Fail("Phone number " + phone + " is already registered");
				}
				var u = new User
				{
					UserId = Guid.NewGuid(),
					Username = b.Username.Trim(),
					Pin = s.NewPin(),
					Fname = b.Fname.Trim(),
					Lname = b.Lname.Trim(),
					Email = b.Email?.Trim(),
					Phone = phone,
					CountryId = b.CountryId,
					GenreId = b.GenreId,
					MusicLevel = b.MusicLevel,
					ComposerId = b.ComposerId,
					SubscriberTypeId = 1,
					CreatedDate = DateTime.Now
				};
				s.Users.Add(u);
				SmsGateway.Send(s, u.Phone, "Welcome to ElnoVik, " + u.Fname + ". Your username is " + u.Username + " and your PIN is " + u.Pin);
				if (string.Equals(b.VerifyBy, "EMAIL", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(u.Email))
				{
					SmsGateway.Mail(s, u.Email, "Welcome to ElnoVik", "Your username is " + u.Username + " and your PIN is " + u.Pin);
				}
				s.Notify(u.UserId, 1, "Welcome to ElnoVik! Subscribe to see every page of every score.");
				return Api.Ok("Your account has been created. Your PIN is " + u.Pin + " (also sent by SMS to " + u.Phone + "). Log in with your username and this PIN.");
			});

			Api.Get(app, "UsernameExists", (s, c) =>
			{
				string name = Api.Q(c, "username");
				if (string.IsNullOrWhiteSpace(name))
				{
					return Api.Fail("Username is empty");
				}
				return s.FindUserByName(name) != null ? Api.Fail("The username " + name.Trim() + " is already taken") : Api.Ok("Username is available");
			});

			Api.Get(app, "PhoneExists", (s, c) =>
			{
				string phone = Api.Q(c, "phone");
				if (Store.Digits(phone).Length < 7)
				{
					return Api.Fail("Invalid phone number");
				}
				return s.Users.Any(x => Store.PhoneMatches(x.Phone, phone)) ? Api.Fail("The phone number " + phone.Trim() + " is already registered") : Api.Ok("Phone number is available");
			});

			Api.Get(app, "GetUserByUsernameAndPhone", (s, c) =>
			{
				var u = s.FindUserByName(Api.Q(c, "username"));
				string email = Api.Q(c, "email").Trim();
				if (u == null || !Store.PhoneMatches(u.Phone, Api.Q(c, "phone")) || !string.Equals(u.Email ?? "", email, StringComparison.OrdinalIgnoreCase))
				{
					return Api.Fail("User not found");
				}
				return UserDto(s, u);
			});

			Api.Post<PinBody>(app, "ReplacePin", (s, b, c) =>
			{
				var u = s.FindUser(b.ClientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				if (!ValidPin(b.NewPin))
				{
					return Api.Fail("The PIN must be 6 digits");
				}
				u.Pin = b.NewPin;
				return Api.Ok("Your PIN has been reset");
			});

			Api.Get(app, "ValidatePin", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null || u.Pin != Api.Q(c, "pin").Trim())
				{
					return Api.Fail("Invalid PIN");
				}
				return Api.Ok("PIN is valid");
			});

			Api.Get(app, "GetCurrentPin", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				return u == null ? Api.Fail("User not found") : Api.Ok(u.Pin);
			});

			Api.Post<PinBody>(app, "ChangePin", (s, b, c) =>
			{
				var u = s.FindUser(b.ClientId);
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				if (u.Pin != b.OldPin)
				{
					return Api.Fail("Current PIN is wrong");
				}
				if (!ValidPin(b.NewPin))
				{
					return Api.Fail("The PIN must be 6 digits");
				}
				if (b.NewPin == u.Pin)
				{
					return Api.Fail("The new PIN must differ from the current PIN");
				}
				u.Pin = b.NewPin;
				return Api.Ok("Your PIN has been changed");
			});

			Api.Get(app, "ChangePhoneNumber", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				string typed = Api.Q(c, "newNumber");
				if (Store.Digits(typed).Length < 7)
				{
					return Api.Fail("Invalid phone number");
				}
				string phone = s.FullPhone(typed, u.CountryId);
				if (s.Users.Any(x => x != u && Store.PhoneMatches(x.Phone, phone)))
				{
					return Api.Fail("The phone number is already registered");
				}
				u.Phone = phone;
				return Api.Ok("Your phone number has been changed to " + phone);
			});

			Api.Get(app, "GetUserCountryCode", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				return u == null ? Api.Fail("User not found") : Api.Ok("+" + s.CountryCode(u));
			});

			Api.Get(app, "MapUserToDevice", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				string device = Api.Q(c, "deviceId");
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				if (string.IsNullOrWhiteSpace(device))
				{
					return Api.Fail("Missing device id");
				}
				u.DeviceId = device;
				return Api.Ok("Device mapped");
			});

			Api.Get(app, "IsDeviceMappedToAccount", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				string device = Api.Q(c, "deviceId");
				// No device mapped yet (e.g. a login kept on the phone from before a server restart): nothing else holds the account.
				return u != null && !string.IsNullOrEmpty(device) && (u.DeviceId == null || u.DeviceId == device);
			});

			Api.Get(app, "IsGhanaianUser", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				return u != null && u.CountryId == 81;
			});

			Api.Get(app, "GetCurrentSubscriptionSummary", (s, c) =>
			{
				var u = s.FindUserByName(Api.Q(c, "username"));
				if (u == null)
				{
					return new { Id = 0, Name = (string)null, Value = 0m, Expiry = (DateTime?)null, ScoreUSDPrice = s.Settings.ScoreUSDPrice, AccountSuspended = false };
				}
				return new
				{
					Id = u.SubscriberTypeId,
					Name = s.PlanName(u.SubscriberTypeId),
					Value = s.SubscriptionTypes.FirstOrDefault(x => x.Id == u.SubscriberTypeId)?.Price ?? 0m,
					Expiry = u.SubscriberTypeId > 1 ? u.SubscriptionExpiry : null,
					Code = s.CountryCode(u),
					u.Fname,
					u.Lname,
					u.Email,
					u.Phone,
					s.Settings.ScoreUSDPrice,
					u.AccountSuspended
				};
			});

			Api.Get(app, "InitiateAccountDelete", (s, c) =>
			{
				var u = s.FindUser(Api.QG(c, "clientId"));
				if (u == null)
				{
					return Api.Fail("User not found");
				}
				u.DeleteRequested ??= DateTime.Now;
				return Api.Ok("Your account deletion request has been received; the account will be deleted within 30 days");
			});

			Api.Get(app, "SendQuickEmail", (s, c) =>
			{
				string email = Api.Q(c, "email").Trim();
				if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
				{
					return Api.Fail("Invalid e-mail address");
				}
				SmsGateway.Mail(s, email, Api.Q(c, "title"), Api.Q(c, "message"));
				return Api.Ok("E-mail sent to " + email);
			});

			Api.Post<SmsLogBody>(app, "LogSMS", (s, b, c) =>
			{
				s.SmsLog.Add(new SmsLogEntry { Phone = b.Phone, Message = b.Message, ClientId = b.ClientId, IsSent = b.IsSent, Date = DateTime.Now });
				return Api.Ok("Logged");
			});
		}
	}
}
