/*
 * Cycles the background colors of a monthly pair and an annual pair of views forever through four
 * theme colors read from the app resources. Both sequences use the same four colors, with the
 * annual list rotated one place. One shared index drives both. Each step fades all four views
 * together and waits for every fade before advancing.
 */
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Storage;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Behaviors;

namespace Juice_Pro_Evolve;

public partial class PageDetails : ContentPage
{
    /// <summary>
    /// As an async void method it can't be awaited, and its loop has no exit, so each call starts
    /// another endless cycle.
    /// </summary>
    private async void StartFlashingAnimation()
    {
        var monthlyColors = new List<Color>();
        var annualColors = new List<Color>();
        // All four keys must be present, because the lists are filled only inside this block and
        // the loop below takes indexes modulo their Count.
        if (Application.Current.Resources.TryGetValue("Quaternary", out var colorQuaternary) &&
     Application.Current.Resources.TryGetValue("Secondary", out var colorSecondary) &&
     Application.Current.Resources.TryGetValue("Tertiary", out var colorTertiary) &&
     Application.Current.Resources.TryGetValue("Primary", out var colorPrimary))
        {

            monthlyColors.Add((Color)colorTertiary);
            monthlyColors.Add((Color)colorSecondary);
            monthlyColors.Add((Color)colorQuaternary);
            monthlyColors.Add((Color)colorPrimary);
            // The annual order is the monthly order shifted one place, so annual[i] equals
            // monthly[i-1]; for example annual[1] is Tertiary, which is monthly[0].
            annualColors.Add((Color)colorPrimary);
            annualColors.Add((Color)colorTertiary);
            annualColors.Add((Color)colorSecondary);
            annualColors.Add((Color)colorQuaternary);
        }

        // One index serves both lists, which works because each holds the same four colors.
        int currentIndex = 0;

        // Each pass takes about 1500 ms, the length given to every fade, with frames 16 ms apart.
        while (true)
        {
            // Determine the next color of each sequence
            var nextMonthlyColor = monthlyColors[(currentIndex + 1) % monthlyColors.Count];
            // With currentIndex 0 this picks index 1, which is Secondary for monthly and Tertiary
            // for annual.
            var nextAnnualColor = annualColors[(currentIndex + 1) % annualColors.Count];

            // Start the flashing animation for the next colors
            await Task.WhenAll(
                // Animation for animatedCardMonthly (CardView)
                animatedCardMonthly.BackgroundColorTo(nextMonthlyColor, 16, 1500, Easing.Linear),

                // Animation for animatedBoxViewMonthly (BoxView)
                animatedBoxViewMonthly.BackgroundColorTo(nextMonthlyColor, 16, 1500, Easing.Linear),

                // Animation for animatedCardAnnual (CardView)
                animatedCardAnnual.BackgroundColorTo(nextAnnualColor, 16, 1500, Easing.Linear),

                // Animation for animatedBoxViewAnnual (BoxView)
                animatedBoxViewAnnual.BackgroundColorTo(nextAnnualColor, 16, 1500, Easing.Linear)
            );

            // Move to the next color (wraps around at the end)
            currentIndex = (currentIndex + 1) % monthlyColors.Count;
        }
    }
}
