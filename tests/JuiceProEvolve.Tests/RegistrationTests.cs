/*
 * Drives the registration form through the AppTest harness and checks two results: the toast text
 * the device reports, and the member entries in the juicepro.json audience file under
 * AudienceFolder. Each test fills the form through Submit and waits for the toast. Only after that
 * does it read the file back with TagsOf to compare tag names.
 */
using System.Text.Json;
using Health_Pro_Common;
using Microsoft.Maui.Controls;
using Xunit;

namespace JuiceProEvolve.Tests;

public class RegistrationTests : AppTest
{
    const string Registered = "Toast: Thank you! You are registered for an invitation.";

    /// <summary>
    /// Reads the audience file and requires exactly one member whose email_address equals the
    /// argument in an exact, case-sensitive match. It returns that member's tag names in file
    /// order. A missing file throws, and zero or two matches fail the test.
    /// </summary>
    string[] TagsOf(string email)
    {
        using var audience = JsonDocument.Parse(File.ReadAllText(Path.Combine(AudienceFolder, "juicepro.json")));
        var members = audience.RootElement.EnumerateArray().Where(m => m.GetProperty("email_address").GetString() == email).ToList();
        Assert.Single(members);
        return members[0].GetProperty("tags").EnumerateArray().Select(t => t.GetProperty("name").GetString()).ToArray();
    }

    void Submit(string email, bool sisterApp = false)
    {
        // The email and checkbox are set inside Device.Run, and the tap comes after, so the form
        // is filled when it is submitted.
        Device.Run(() =>
        {
            Page.FindByName<Entry>("emailEntry").Text = email;
            if (sisterApp)
                Page.FindByName<CheckBox>("sisterAppCheckBox").IsChecked = true;
        });
        Tap(Find<Button>("submitButton"));
    }

    [Fact]
    public void HomeRegistersTheEmailWithTheAppTag()
    {
        Submit("ann@example.com");
        WaitUntil(() => Said(Registered));
        Assert.Equal(["JPAPP"], TagsOf("ann@example.com"));
    }

    [Fact]
    public void JoinUsRegistersForTheSisterAppWhenChecked()
    {
        Go("signup");
        Submit("bob@example.com", sisterApp: true);
        WaitUntil(() => Said(Registered));
        Assert.Equal(["JPAPP", "SPAPP"], TagsOf("bob@example.com"));
    }

    [Fact]
    public void RegisteringAgainUpdatesTheMemberAndKeepsItsTags()
    {
        Go("signup");
        Submit("Cleo@Example.com", sisterApp: true);
        WaitUntil(() => Said(Registered));
        Go("home");
        Submit("cleo@example.com");
        // Said(Registered) already holds from the first submit, so this waits until the same toast
        // has appeared twice.
        WaitUntil(() => Device.Output.Count(l => l == Registered) == 2);
        // Both spellings end up as one member, found under the lower-case address. That member
        // still carries SPAPP even though the second submit left the sister box unchecked.
        Assert.Equal(["JPAPP", "SPAPP"], TagsOf("cleo@example.com"));
    }

    [Fact]
    public void EmptyOrInvalidEmailIsNotSent()
    {
        Tap(Find<Button>("submitButton"));
        WaitUntil(() => Said("Toast: Please enter a valid email address."));
        Device.Run(() => Find<Entry>("emailEntry").Text = "dan@example");
        // An address with no dot in the domain keeps the button disabled, and a full address
        // enables it. Neither is submitted, so no audience file is written.
        Assert.False(Find<Button>("submitButton").IsEnabled);
        Device.Run(() => Find<Entry>("emailEntry").Text = "dan@example.com");
        Assert.True(Find<Button>("submitButton").IsEnabled);
        Assert.False(File.Exists(Path.Combine(AudienceFolder, "juicepro.json")));
    }

    [Fact]
    public void RefusedRegistrationToldWithoutACrash()
    {
        // Calls the service directly with an invalid address to reach its failure path. The test
        // passes once the apology toast appears.
        Device.Run(() => new SubscriptionService().AddSubscriberAsync("dan@example", "JPAPP", false));
        WaitUntil(() => Said("Toast: Sorry, the registration failed. Please try again."));
    }
}
