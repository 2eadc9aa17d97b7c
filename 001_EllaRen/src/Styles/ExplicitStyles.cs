/*
 * Builds shared control styles, some keyed and two implicit, with resource-resolved colors and
 * sizes.
 */
#pragma warning disable
namespace EllaRen.Styles {
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using EllaRen.Views.Custom;
    
    
    public partial class ExplicitStyles : ResourceDictionary {
        /// <summary>
        /// Styles added without a key apply to every Button or NavigationPage in scope.
        /// </summary>
        private void InitializeComponent() {
            Style iconButton = new Style(typeof(Button));
            iconButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 5 });
            iconButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("CabmanBlue") });
            iconButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("White") });
            iconButton.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = new DynamicResource("Fontello") });
            iconButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 48d });
            iconButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 60d });
            this.Add("IconButton", iconButton);

            Style primaryButton = new Style(typeof(Button));
            primaryButton.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = new DynamicResource("SourceSansPro-Bold") });
            primaryButton.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = new DynamicResource("CabmanBlue") });
            primaryButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("CabmanBlue") });
            primaryButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("White") });
            primaryButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            primaryButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 5 });
            primaryButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d });
            this.Add("PrimaryButton", primaryButton);

            Style secondaryButton = new Style(typeof(Button));
            secondaryButton.BasedOn = primaryButton;
            secondaryButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("LightGrey") });
            secondaryButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("InversedTextColor") });
            this.Add("SecondaryButton", secondaryButton);

            Style passwordEntry = new Style(typeof(CustomEntry));
            passwordEntry.Setters.Add(new Setter { Property = Entry.IsPasswordProperty, Value = true });
            passwordEntry.Setters.Add(new Setter { Property = Entry.IsTextPredictionEnabledProperty, Value = false });
            this.Add("PasswordEntry", passwordEntry);

            Style buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = new DynamicResource("SourceSansPro-Bold") });
            VisualState normalState = new VisualState { Name = "Normal" };
            VisualState disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("DisabledTextColor") });
            disabledState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("DisabledBackgroundColor") });
            VisualStateGroup commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            commonStates.States.Add(disabledState);
            VisualStateGroupList visualStateGroups = new VisualStateGroupList();
            visualStateGroups.Add(commonStates);
            buttonStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = visualStateGroups });
            this.Add(buttonStyle);

            Style navigationPageStyle = new Style(typeof(NavigationPage));
            navigationPageStyle.Setters.Add(new Setter { Property = NavigationPage.BarTextColorProperty, Value = new DynamicResource("BarTextColor") });
            navigationPageStyle.Setters.Add(new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = new DynamicResource("DarkGrey") });
            this.Add(navigationPageStyle);

            Style textTitle = new Style(typeof(Label));
            textTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("CabmanBlue") });
            textTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("TextSizeTitle") });
            this.Add("TextTitle", textTitle);

            Style textBody = new Style(typeof(Label));
            textBody.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("DarkGrey") });
            textBody.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("TextSizeBody") });
            this.Add("TextBody", textBody);

            Style tripValueLabel = new Style(typeof(Label));
            tripValueLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("TextSizeCardViewLabel") });
            tripValueLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("InversedTextColor") });
            this.Add("TripValueLabel", tripValueLabel);

            Style tripKeyLabel = new Style(typeof(Label));
            tripKeyLabel.BasedOn = tripValueLabel;
            tripKeyLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = new DynamicResource("SourceSansPro-Regular") });
            tripKeyLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColor") });
            this.Add("TripKeyLabel", tripKeyLabel);

            Style cardViewFrameStyle = new Style(typeof(Frame));
            cardViewFrameStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            cardViewFrameStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            cardViewFrameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("White") });
            cardViewFrameStyle.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.Transparent });
            cardViewFrameStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 6d) });
            cardViewFrameStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0d, 0d, 6d, 0d) });
            cardViewFrameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = Device.RuntimePlatform != Device.iOS });
            this.Add("CardViewFrameStyle", cardViewFrameStyle);

            Style cardViewFrameStyleNoSpacing = new Style(typeof(Frame));
            cardViewFrameStyleNoSpacing.BasedOn = cardViewFrameStyle;
            cardViewFrameStyleNoSpacing.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
            this.Add("CardViewFrameStyleNoSpacing", cardViewFrameStyleNoSpacing);

            Style expanderStyle = new Style(typeof(Expander));
            expanderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            expanderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            expanderStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("White") });
            expanderStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
            expanderStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0d) });
            this.Add("ExpanderStyle", expanderStyle);

            Style chatCardViewFrameStyle = new Style(typeof(Frame));
            chatCardViewFrameStyle.BasedOn = cardViewFrameStyle;
            chatCardViewFrameStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(12d) });
            chatCardViewFrameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 10f });
            chatCardViewFrameStyle.Setters.Add(new Setter { Property = VisualElement.VisualProperty, Value = VisualMarker.Material });
            this.Add("ChatCardViewFrameStyle", chatCardViewFrameStyle);

            Style receivedChatCardFrame = new Style(typeof(Frame));
            receivedChatCardFrame.BasedOn = chatCardViewFrameStyle;
            receivedChatCardFrame.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Grey") });
            receivedChatCardFrame.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            receivedChatCardFrame.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
            this.Add("ReceivedChatCardFrame", receivedChatCardFrame);

            Style chatHeader = new Style(typeof(Label));
            chatHeader.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("TextSizeSmall") });
            chatHeader.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("CabmanBlue") });
            this.Add("ChatHeader", chatHeader);

            Style circularAvatarBackgroundStyle = new Style(typeof(ShapeView));
            circularAvatarBackgroundStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            circularAvatarBackgroundStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 30d });
            circularAvatarBackgroundStyle.Setters.Add(new Setter { Property = ShapeView.ColorProperty, Value = new DynamicResource("Grey") });
            circularAvatarBackgroundStyle.Setters.Add(new Setter { Property = ShapeView.ShapeTypeProperty, Value = ShapeType.Circle });
            this.Add("CircularAvatarBackgroundStyle", circularAvatarBackgroundStyle);

            Style avatarIconLabel = new Style(typeof(Label));
            avatarIconLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("ChatAvatarIconSize") });
            avatarIconLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = new DynamicResource("Fontello") });
            avatarIconLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            avatarIconLabel.Setters.Add(new Setter { Property = Label.TextProperty, Value = Common.IconFont.IconPerson });
            avatarIconLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            this.Add("AvatarIconLabel", avatarIconLabel);

            Style loginButton = new Style(typeof(Button));
            loginButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("CabmanBlue") });
            this.Add("LoginButton", loginButton);

            Style settingListItemStack = new Style(typeof(StackLayout));
            settingListItemStack.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(24d, 0d) });
            settingListItemStack.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 54d });
            this.Add("SettingListItemStack", settingListItemStack);

            Style settingListItemLabel = new Style(typeof(Label));
            settingListItemLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("TextSizeTitle") });
            settingListItemLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Black") });
            settingListItemLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            this.Add("SettingListItemLabel", settingListItemLabel);
        }
    }
}
