using MailChimp.Net;
using MailChimp.Net.Core;
using MailChimp.Net.Interfaces;
using MailChimp.Net.Models;

namespace Health_Pro_Common;

public class SubscriptionService
{
    // No real key exists for this build: a placeholder in Mailchimp's "<key>-<data center>" form.
    private const string ApiKey = "00000000000000000000000000000000-us1";
    private const string AudienceId = "juicepro";

    // Each app's tag, and the tag of the sister app that a user may also register for.
    private static readonly Dictionary<string, string> SisterAppTags = new()
    {
        ["JPAPP"] = "SPAPP"
    };

    private readonly IMailChimpManager _mailChimpManager = new MailChimpManager(ApiKey);

    public async Task AddSubscriberAsync(string email, string appTag, bool signupForSisterApp)
    {
        var member = new Member { EmailAddress = email, StatusIfNew = Status.Subscribed };
        member.Tags.Add(new MemberTag { Name = appTag });
        if (signupForSisterApp)
        {
            member.Tags.Add(new MemberTag { Name = SisterAppTags[appTag] });
        }

        try
        {
            await _mailChimpManager.Members.AddOrUpdateAsync(AudienceId, member);
            await ToastUtility.ShowToast("Thank you! You are registered for an invitation.");
        }
        catch (MailChimpException ex)
        {
            Console.WriteLine("Registration failed: " + ex.Message);
            await ToastUtility.ShowToast("Sorry, the registration failed. Please try again.");
        }
    }
}
