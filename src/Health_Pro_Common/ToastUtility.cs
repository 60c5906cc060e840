/*
 * Shows a message as a short toast with 14-point text and awaits its showing.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace Health_Pro_Common;

public static class ToastUtility
{
    public static async Task ShowToast(string message)
    {
        var toast = Toast.Make(message, ToastDuration.Short, 14);
        await toast.Show();
    }
}
