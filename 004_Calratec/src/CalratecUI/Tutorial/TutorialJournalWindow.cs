/*
 * Builds a journal window with a list of found tutorials on the left and a TutorialJournalView on
 * the right. Each list item stores the tutorial's numeric value as a string Tag. Selecting an item
 * parses the Tag back and passes it to the content view, which also finishes that tutorial. The
 * list is filled once in the constructor, so it shows only the tutorials that were found when the
 * window was built.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using FontStashSharp.RichText;
using Shared.Text;
using TextHorizontalAlignment = FontStashSharp.RichText.TextHorizontalAlignment;
using Calratec.CandideUI;
using Calratec.CandideUI.Tutorial;

namespace Calratec.CalratecUI.Tutorial;

public class TutorialJournalWindow : CalratecExtendedWindow
{
    /// <summary>
    /// The three columns are the list panel (Auto), a separator (Auto) and the content view (Fill).
    /// </summary>
    private readonly CandideGrid _mainPanel = new CandideGrid
    {
        GridColumn = 0,
        ColumnsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Fill },
        Padding = new CandideThickness(12),
        Height = 420,
    };

    private readonly CandideListView _tutorialListView = new CandideListView
    {
        Width = 200,
        GridRow = 2,
    };

    private readonly TutorialJournalView _contentView = new TutorialJournalView
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
        Width = 450,
        GridColumn = 2,
    };

    public TutorialJournalWindow() : base(WindowGraphics.Standard)
    {
        var quickPanel = new CandideGrid
        {
            RowsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Fill },
            VerticalAlignment = VerticalAlignment.Stretch,
        };

        quickPanel.AddChild(
            new CandideTextLabel
            {
                StringId = (StringId)"StatsUi_Tutorials",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = TextHorizontalAlignment.Center,
                TextStyle = CandideTextStyle.Title,
                Margin = new CandideThickness(0, 6, 0, 6),
            });

        quickPanel.AddChild(
            new CandideHorizontalSeparator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridRow = 1,
                Padding = new CandideThickness(0, 6),
            });

        quickPanel.AddChild(_tutorialListView);

        // If the element is null or its Tag is not a number, the handler logs a warning and leaves
        // the shown content unchanged. The warning text mentions a quest ID even though the Tag
        // holds a tutorial value.
        _tutorialListView.SelectedChanged += (_, element) =>
        {
            if (!int.TryParse(element?.Tag, out var intTag))
            {
                DorleZa.Shared.Helpers.WarningHelper.Warning("Couldn't find quest ID in the element's tag");
                return;
            }

            var tutorial = (Tutorials)intTag;
            _contentView.SetTutorial(tutorial);
        };

        // Stores the enum value as a numeric string Tag and labels the item with the string id
        // "Tutorial_" plus that number. For example, value 6 gives "Tutorial_6".
        void AddTutorial(Tutorials tutorial)
        {
            var listItem = new CandideListItem
            {
                Tag = ((int)tutorial).ToString(),
                Padding = new CandideThickness(4),
                OnClickedSoundEvent = "event:/interface/navigate",
            };

            listItem.SetChild(new TranslationCenteredTextLayout { Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}") });

            _tutorialListView.AddItem(listItem);
        }

        // Only tutorials that the settings report as found get an entry, and they appear in
        // JournalTutorials order.
        foreach (var tutorial in TutorialsDefinitions.JournalTutorials)
        {
            if (UserSettings.GameUserSettings.TutorialUserSettings.IsTutorialFound(tutorial))
                AddTutorial(tutorial);
        }

        _mainPanel.AddChild(quickPanel);

        _mainPanel.AddChild(
            new CandideVerticalSeparator
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                GridColumn = 1,
                Padding = new CandideThickness(6, 0),
            });

        _mainPanel.AddChild(_contentView);
        SetChild(_mainPanel);

        // These two handlers link the list and the content view, so a controller can move focus
        // right into the content and back left.
        _tutorialListView.OnControllerNavigatedRight = () => _contentView.RequestFocus();
        _contentView.OnControllerNavigatedLeft = () => _tutorialListView.RequestFocus();
    }
    
    /// <summary>
    /// Selects the list item whose Tag parses to this tutorial's value. If that tutorial was not
    /// found when the window was built, no item matches and the selection stays as it was.
    /// </summary>
    public void SetTutorial(Tutorials tutorial)
    {
        foreach (var item in _tutorialListView.Items)
        {
            if (int.TryParse(item?.Tag, out var intTag) && tutorial == (Tutorials)intTag)
            {
                _tutorialListView.SelectedItem = item;
                return;
            }
        }
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();
    }
}
