/*
 * Builds the main page's entire visual tree in code and binds each control, by property name, to
 * the page's inherited BindingContext; no context is set here. The constructor runs the generated
 * initializer and then BuildLayout, which finishes by assigning Content. The layers sit in one
 * full-page Grid with the media player at the bottom. Boolean view-model flags (ShowUI,
 * ShowCountryPicker, ShowSettings) decide which layers show, so the view model switches screens by
 * setting those properties.
 */
#nullable disable
using AwesomeTVFree2.Models;
using AwesomeTVFree2.ViewModels;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using System.Timers;

namespace AwesomeTVFree2;

public partial class MainPage : ContentPage, IPageKeyDown
{
    public MainPage()
    {
        // BuildLayout runs after this, so its Content assignment replaces any content the
        // initializer set.
        InitializeComponent();
        BuildLayout();
    }

    private void BuildLayout()
    {
        // Runs AppearingCommand each time the page's Appearing event fires. Using nameof keeps the
        // event name and binding paths checked at compile time, so renaming a view-model member
        // cannot silently break a binding.
        var appearingBehavior = new EventToCommandBehavior { EventName = nameof(Appearing) };
        appearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(MainPageViewModel.AppearingCommand));
        Behaviors.Add(appearingBehavior);

        var player = new MediaElement();
        player.SetBinding(MediaElement.SourceProperty, nameof(MainPageViewModel.CurrentMediaSource));

        var overlay = new Grid();
        overlay.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowUI));

        var header = new VerticalStackLayout();
        header.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowUI));
        var streamListLabel = new Label();
        // A dotted path follows CurrentStreamList into its Name. If CurrentStreamList is null, the
        // label stays empty and nothing throws.
        streamListLabel.SetBinding(Label.TextProperty, $"{nameof(MainPageViewModel.CurrentStreamList)}.{nameof(StreamList.Name)}");
        header.Children.Add(streamListLabel);

        var nowShowingPanel = new VerticalStackLayout();
        nowShowingPanel.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowUI));
        var channelLabel = new Label();
        channelLabel.SetBinding(Label.TextProperty, $"{nameof(MainPageViewModel.CurrentlyShowing)}.{nameof(TvGuideModel.TvGuideChannelName)}");
        nowShowingPanel.Children.Add(channelLabel);
        // The panel is nested inside header and both use ShowUI, so it appears exactly when the
        // header does.
        header.Children.Add(nowShowingPanel);
        overlay.Children.Add(header);

        var countryPickerOverlay = new Grid();
        countryPickerOverlay.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowCountryPicker));
        var countryPickerPanel = new VerticalStackLayout();
        countryPickerPanel.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowCountryPicker));
        var streamListPicker = new Picker();
        streamListPicker.SetBinding(Picker.ItemsSourceProperty, nameof(MainPageViewModel.ListOfStreamLists));
        // Picker.SelectedItem binds two-way by default, so choosing a list writes
        // CurrentStreamList, which also updates the header label above.
        streamListPicker.SetBinding(Picker.SelectedItemProperty, nameof(MainPageViewModel.CurrentStreamList));
        countryPickerPanel.Children.Add(streamListPicker);
        countryPickerOverlay.Children.Add(countryPickerPanel);

        var groupsPanel = new Grid();
        groupsPanel.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowUI));
        var groupsView = new CollectionView { SelectionMode = SelectionMode.Single };
        groupsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(MainPageViewModel.GroupList));
        // Two-way by default, so tapping a group writes SelectedGroup back to the view model.
        groupsView.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(MainPageViewModel.SelectedGroup));
        groupsPanel.Children.Add(groupsView);

        var guidePanel = new VerticalStackLayout();
        guidePanel.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowUI));
        var lastGroupLabel = new Label();
        // Shows LastSelectedGroup rather than SelectedGroup, so the heading can differ from the
        // current selection.
        lastGroupLabel.SetBinding(Label.TextProperty, $"{nameof(MainPageViewModel.LastSelectedGroup)}.{nameof(Group.Name)}");
        guidePanel.Children.Add(lastGroupLabel);
        var timeLabel = new Label();
        timeLabel.SetBinding(Label.TextProperty, nameof(MainPageViewModel.TimeNow));
        guidePanel.Children.Add(timeLabel);
        var guideView = new CollectionView { SelectionMode = SelectionMode.Single };
        guideView.SetBinding(ItemsView.ItemsSourceProperty, nameof(MainPageViewModel.TvGuide));
        // Selecting a guide row writes SelectedChannel back through the default two-way binding.
        guideView.SetBinding(SelectableItemsView.SelectedItemProperty, nameof(MainPageViewModel.SelectedChannel));
        guidePanel.Children.Add(guideView);
        var guideConsoleLabel = new Label();
        guideConsoleLabel.SetBinding(Label.TextProperty, nameof(MainPageViewModel.GuideConsoleText));
        guidePanel.Children.Add(guideConsoleLabel);
        var consoleLabel = new Label();
        consoleLabel.SetBinding(Label.TextProperty, nameof(MainPageViewModel.ConsoleText));
        guidePanel.Children.Add(consoleLabel);
        var console2Label = new Label();
        console2Label.SetBinding(Label.TextProperty, nameof(MainPageViewModel.Console2Text));
        guidePanel.Children.Add(console2Label);

        var settingsPanel = new VerticalStackLayout();
        settingsPanel.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowSettings));
        var subscriptionLabel = new Label();
        subscriptionLabel.SetBinding(Label.TextProperty, nameof(MainPageViewModel.SubscriptionStatus));
        settingsPanel.Children.Add(subscriptionLabel);
        var versionLabel = new Label();
        versionLabel.SetBinding(Label.TextProperty, nameof(MainPageViewModel.Version));
        settingsPanel.Children.Add(versionLabel);
        var usernameEntry = new Entry();
        usernameEntry.SetBinding(Entry.TextProperty, nameof(MainPageViewModel.Username));
        settingsPanel.Children.Add(usernameEntry);
        // IsPassword masks the typed characters, while the text still flows two-way into Password.
        var passwordEntry = new Entry { IsPassword = true };
        passwordEntry.SetBinding(Entry.TextProperty, nameof(MainPageViewModel.Password));
        settingsPanel.Children.Add(passwordEntry);
        var saveButton = new Button();
        // The button is enabled or disabled according to the bound command's CanExecute.
        saveButton.SetBinding(Button.CommandProperty, nameof(MainPageViewModel.SaveAndLoginCommand));
        settingsPanel.Children.Add(saveButton);
        var updateButton = new Button();
        updateButton.SetBinding(Button.CommandProperty, nameof(MainPageViewModel.GetUpdateCommand));
        // The button sits inside settingsPanel, so it shows only when ShowSettings and
        // ShowNewVersionButtonAndMessage are both true.
        updateButton.SetBinding(IsVisibleProperty, nameof(MainPageViewModel.ShowNewVersionButtonAndMessage));
        settingsPanel.Children.Add(updateButton);
        var loginResultLabel = new Label();
        loginResultLabel.SetBinding(Label.TextProperty, nameof(MainPageViewModel.LoginResultConsole));
        settingsPanel.Children.Add(loginResultLabel);

        // With no row or column definitions, every child shares one cell and later children draw
        // on top. The player is therefore the backdrop and settingsPanel is the topmost layer, so
        // changing the Add order changes what covers what.
        var root = new Grid();
        root.Children.Add(player);
        root.Children.Add(overlay);
        root.Children.Add(countryPickerOverlay);
        root.Children.Add(groupsPanel);
        root.Children.Add(guidePanel);
        root.Children.Add(settingsPanel);
        Content = root;
    }
}
