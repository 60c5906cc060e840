/*
 * Builds the page's visual tree in code: a scrolling grid of six fixed-height rows holding a
 * feature carousel and its indicator, a horizontal community list, and a membership section with
 * benefit lines, two pairs of price cards and a register button. The carousel and list take their
 * items from the Features and Community bindings, and the returning-customer cards bind their
 * background to BorderColor. Static helpers build the labels and cards and look up styles and
 * colors in application resources.
 */
using System;
using Juice_Pro_Evolve.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace Juice_Pro_Evolve
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageDetails : ContentPage
    {
        /// <summary>
        /// Created before the carousel, which links to it, then placed in grid row 2 beneath the
        /// carousel.
        /// </summary>
        private IndicatorView indicatorView;
        /// <summary>
        /// Set in InitializeComponent to the returning-customer price cards and the BoxView
        /// dividers passed into them.
        /// </summary>
        private Frame animatedCardMonthly;
        private BoxView animatedBoxViewAnnual;
        private Frame animatedCardAnnual;
        private BoxView animatedBoxViewMonthly;

        private void InitializeComponent()
        {
            Title = "What's New";

            var pageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(80)),
                    new RowDefinition(new GridLength(350)),
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(new GridLength(100)),
                    new RowDefinition(new GridLength(535)),
                    new RowDefinition(new GridLength(1200))
                }
            };

            // Feature highlight header
            var highlightStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 5, 10, 0)
            };
            Grid.SetRow(highlightStack, 0);
            highlightStack.Children.Add(new Label
            {
                Text = "Key Feature Highlight",
                Style = (Style)FindResource("Headline"),
                HorizontalOptions = LayoutOptions.Center
            });
            highlightStack.Children.Add(new Label
            {
                Text = "A reimagined experience with fresh new additions and twists.",
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(20, 5, 15, 0)
            });
            pageGrid.Children.Add(highlightStack);

            // Feature carousel
            indicatorView = new IndicatorView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IndicatorSize = 8
            };

            var featureCarousel = new CarouselView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                PeekAreaInsets = new Thickness(30),
                Loop = true,
                IndicatorView = indicatorView,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    SnapPointsAlignment = SnapPointsAlignment.Center,
                    SnapPointsType = SnapPointsType.MandatorySingle,
                    ItemSpacing = 0
                },
                ItemTemplate = new DataTemplate(new FeatureTemplate { root = this }.LoadDataTemplate)
            };
            Grid.SetRow(featureCarousel, 1);
            featureCarousel.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Features"));
            pageGrid.Children.Add(featureCarousel);

            Grid.SetRow(indicatorView, 2);
            pageGrid.Children.Add(indicatorView);

            // Community header
            var tribeStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 25, 10, 0)
            };
            Grid.SetRow(tribeStack, 3);
            tribeStack.Children.Add(new Label
            {
                Text = "Embrace the Juice Pro Tribe",
                Style = (Style)FindResource("Headline"),
                HorizontalOptions = LayoutOptions.Center
            });
            tribeStack.Children.Add(new Label
            {
                Text = "Unite with like-minded enthusiasts, make new connections, and find support!",
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(20, 5, 15, 0)
            });
            pageGrid.Children.Add(tribeStack);

            // Community list
            var communityList = new CollectionView
            {
                Margin = new Thickness(10, 0, 15, 0),
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
                {
                    ItemSpacing = 6,
                    SnapPointsType = SnapPointsType.MandatorySingle,
                    SnapPointsAlignment = SnapPointsAlignment.Start
                },
                ItemTemplate = new DataTemplate(new CommunityTemplate { root = this }.LoadDataTemplate)
            };
            Grid.SetRow(communityList, 4);
            communityList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Community"));
            pageGrid.Children.Add(communityList);

            // Membership
            var membershipStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 25, 10, 0)
            };
            Grid.SetRow(membershipStack, 5);
            membershipStack.Children.Add(new Label
            {
                Text = "Juice Pro Membership",
                Style = (Style)FindResource("Headline"),
                HorizontalOptions = LayoutOptions.Center
            });
            membershipStack.Children.Add(new Label
            {
                Text = "Less expensive than a single organic orange—ensuring your Juice Pro experience is always fresh and rewarding.",
                Padding = new Thickness(20, 5, 15, 0)
            });
            membershipStack.Children.Add(new Label
            {
                Text = "Membership Includes:",
                Padding = new Thickness(20, 15, 15, 0),
                Style = (Style)FindResource("SubHeadline"),
                HorizontalOptions = LayoutOptions.Start
            });

            var benefitsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(30, 15, 15, 0),
                Spacing = 10
            };
            benefitsStack.Children.Add(CreateBenefitLabel("Regular Updates: ", "Always improving to serve you better."));
            benefitsStack.Children.Add(CreateBenefitLabel("Exclusive Content: ", "Access to personalized recipes, in-depth health insights, and innovative tools."));
            benefitsStack.Children.Add(CreateBenefitLabel("Community Access: ", "Connect, learn, share, and grow with fellow juicers."));
            membershipStack.Children.Add(benefitsStack);

            membershipStack.Children.Add(new Label
            {
                Text = "Membership Pricing",
                Padding = new Thickness(20, 15, 15, 0),
                Style = (Style)FindResource("SubHeadline"),
                HorizontalOptions = LayoutOptions.Start
            });

            // New customer offer
            var newCustomerText = new FormattedString();
            newCustomerText.Spans.Add(new Span { Text = "New customers " });
            newCustomerText.Spans.Add(new Span { Text = "1" });
            newCustomerText.Spans.Add(new Span { Text = "st", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span)) });
            newCustomerText.Spans.Add(new Span { Text = " year offer" });
            membershipStack.Children.Add(new Label
            {
                Padding = new Thickness(20, 5, 15, 0),
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = newCustomerText
            });

            var notForYouText = new FormattedString();
            notForYouText.Spans.Add(new Span
            {
                Text = "(Not for you)",
                FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Span))
            });
            membershipStack.Children.Add(new Label
            {
                Padding = new Thickness(20, 10, 15, 5),
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = notForYouText
            });

            var newCustomerGrid = new Grid
            {
                Padding = new Thickness(10),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            var newMonthlyDivider = new BoxView { Color = Colors.LightGray };
            var newMonthlyCard = CreatePlanCard("Monthly Plan", "$2", "$24", newMonthlyDivider);
            newMonthlyCard.BackgroundColor = Colors.LightGray;
            Grid.SetColumn(newMonthlyCard, 0);
            newCustomerGrid.Children.Add(newMonthlyCard);

            var newSecondDivider = new BoxView { Color = Colors.LightGray };
            var newSecondCard = CreatePlanCard("Monthly Plan", "$1.50", "$18", newSecondDivider);
            newSecondCard.BackgroundColor = Colors.LightGray;
            Grid.SetColumn(newSecondCard, 1);
            newCustomerGrid.Children.Add(newSecondCard);

            membershipStack.Children.Add(newCustomerGrid);

            // Returning customer offer
            var returningCustomerText = new FormattedString();
            returningCustomerText.Spans.Add(new Span { Text = "Retutrning customer" });
            returningCustomerText.Spans.Add(new Span { Text = " exclusive ", FontAttributes = FontAttributes.Bold });
            returningCustomerText.Spans.Add(new Span { Text = "1" });
            returningCustomerText.Spans.Add(new Span { Text = "st", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span)) });
            returningCustomerText.Spans.Add(new Span { Text = " year offer" });
            membershipStack.Children.Add(new Label
            {
                Padding = new Thickness(20, 5, 15, 0),
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = returningCustomerText
            });

            var forYouText = new FormattedString();
            forYouText.Spans.Add(new Span
            {
                Text = "*   This is for YOU!   *",
                FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Span))
            });
            membershipStack.Children.Add(new Label
            {
                Padding = new Thickness(20, 10, 15, 5),
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = forYouText
            });

            var returningCustomerGrid = new Grid
            {
                Padding = new Thickness(10),
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            animatedBoxViewAnnual = new BoxView();
            animatedCardMonthly = CreatePlanCard("Monthly Plan", "$1", "$12", animatedBoxViewAnnual);
            animatedCardMonthly.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BorderColor"));
            Grid.SetColumn(animatedCardMonthly, 0);
            returningCustomerGrid.Children.Add(animatedCardMonthly);

            animatedBoxViewMonthly = new BoxView();
            animatedCardAnnual = CreatePlanCard("Annual Plan", "$0.75", "$9", animatedBoxViewMonthly);
            animatedCardAnnual.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BorderColor"));
            Grid.SetColumn(animatedCardAnnual, 1);
            returningCustomerGrid.Children.Add(animatedCardAnnual);

            membershipStack.Children.Add(returningCustomerGrid);

            // Registration
            var registerStack = new VerticalStackLayout { Spacing = 7 };
            registerStack.Children.Add(new Label
            {
                Text = "Lock in your discount.",
                HorizontalOptions = LayoutOptions.Center
            });
            var registerButton = new Button
            {
                Text = "Register Now",
                CornerRadius = 20,
                HorizontalOptions = LayoutOptions.Center
            };
            registerButton.Clicked += Button_Clicked;
            registerStack.Children.Add(registerButton);
            registerStack.Children.Add(new Label
            {
                Text = "Availability is limited!",
                HorizontalOptions = LayoutOptions.Center
            });
            membershipStack.Children.Add(registerStack);

            pageGrid.Children.Add(membershipStack);

            Content = new ScrollView { Content = pageGrid };
        }

        /// <summary>
        /// A bold title span followed by a plain description span in one label; the title strings
        /// carry their own trailing space.
        /// </summary>
        private static Label CreateBenefitLabel(string title, string description)
        {
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = title, FontAttributes = FontAttributes.Bold });
            text.Spans.Add(new Span { Text = description });
            return new Label { FormattedText = text };
        }

        private static Frame CreatePlanCard(string planName, string monthlyPrice, string yearlyTotal, BoxView divider)
        {
            var details = new StackLayout();
            details.Children.Add(new Label
            {
                Text = planName,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            });
            details.Children.Add(new Label
            {
                Text = monthlyPrice,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            });
            details.Children.Add(new Label
            {
                Text = "per month",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center
            });

            // This height and margin replace any the caller set, while the color is left to the
            // caller, so a plain new BoxView keeps its default color.
            divider.HeightRequest = 3;
            divider.Margin = new Thickness(20, 10);
            details.Children.Add(divider);

            details.Children.Add(new Label
            {
                Text = yearlyTotal,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            });
            details.Children.Add(new Label
            {
                Text = "Total for a year",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center
            });

            // The outer frame's 3-unit padding leaves a band of its own background around this
            // inner frame, whose background follows the light or dark theme.
            var innerFrame = new Frame
            {
                CornerRadius = 18,
                Padding = new Thickness(20),
                HasShadow = false,
                Content = details
            };
            innerFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("White"), (Color)FindResource("Black"));

            return new Frame
            {
                CornerRadius = 20,
                HasShadow = false,
                Padding = new Thickness(3),
                Margin = new Thickness(7),
                Content = innerFrame
            };
        }

        /// <summary>
        /// Returns null when there is no current Application or the key is absent; since Style and
        /// Color are classes, the casts at call sites then yield null instead of throwing.
        /// </summary>
        private static object FindResource(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return null;
        }
    }
}
