// Stands in for MailChimp.Net.V3 and Mailchimp's service: the calls that Health_Pro_Common makes, doing the service's
// work on this machine. Each audience (list) keeps its members in a JSON file, <list id>.json, in the folder that
// MAILCHIMP_DATA_DIR names (default: mailchimp under the temp folder), so that a person can read who registered.
using System.Net.Mail;
using System.Text.Json;
using System.Text.Json.Serialization;
using MailChimp.Net.Core;
using MailChimp.Net.Interfaces;
using MailChimp.Net.Models;

namespace MailChimp.Net
{
    // The API key picks the account on Mailchimp's side; this machine has only the one.
    public sealed class MailChimpManager : IMailChimpManager
    {
        /// <summary>
        /// The key is neither checked nor used in this stub, unlike the real library, which sends
        /// it with each request so that the service can reject an invalid one.
        /// </summary>
        public MailChimpManager(string apiKey)
        {
        }

        public IMemberLogic Members { get; } = new MemberLogic();
    }

    sealed class MemberLogic : IMemberLogic
    {
        static readonly object FileLock = new();
        static readonly JsonSerializerOptions Json = new() { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

        public Task<Member> AddOrUpdateAsync(string listId, Member member)
        {
            if (!MailAddress.TryCreate(member.EmailAddress, out var address) || address.Address != member.EmailAddress || !address.Host.Contains('.'))
                throw new MailChimpException($"Invalid Resource: {member.EmailAddress} looks fake or invalid, please enter a real email address.");
            var folder = Environment.GetEnvironmentVariable("MAILCHIMP_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "mailchimp");
            var file = Path.Combine(folder, listId + ".json");
            lock (FileLock)
            {
                var members = File.Exists(file) ? JsonSerializer.Deserialize<List<Member>>(File.ReadAllText(file), Json) : new List<Member>();
                var email = member.EmailAddress.ToLowerInvariant();
                var stored = members.Find(m => m.EmailAddress == email);
                if (stored == null)
                {
                    stored = new Member { EmailAddress = email, Status = member.Status == Status.Undefined ? member.StatusIfNew : member.Status };
                    members.Add(stored);
                }
                else if (member.Status != Status.Undefined)
                    stored.Status = member.Status;
                foreach (var tag in member.Tags.Where(t => !stored.Tags.Any(s => s.Name == t.Name)))
                    stored.Tags.Add(new MemberTag { Name = tag.Name });
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, JsonSerializer.Serialize(members, Json));
                return Task.FromResult(stored);
            }
        }
    }
}

namespace MailChimp.Net.Interfaces
{
    public interface IMailChimpManager
    {
        IMemberLogic Members { get; }
    }

    public interface IMemberLogic
    {
        Task<Member> AddOrUpdateAsync(string listId, Member member);
    }
}

namespace MailChimp.Net.Models
{
    public enum Status { Undefined, Subscribed, Unsubscribed, Cleaned, Pending, Transactional, Archived }

    public class Member
    {
        [JsonPropertyName("email_address")]
        public string EmailAddress { get; set; }

        [JsonPropertyName("status")]
        public Status Status { get; set; }

        [JsonIgnore]
        public Status StatusIfNew { get; set; }

        [JsonPropertyName("tags")]
        public List<MemberTag> Tags { get; set; } = new();
    }

    public class MemberTag
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
    }
}

namespace MailChimp.Net.Core
{
    public sealed class MailChimpException(string message) : Exception(message);
}
