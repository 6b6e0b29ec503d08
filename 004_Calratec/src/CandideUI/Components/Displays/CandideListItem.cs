/*
 * Wraps a stretched CandidePanel as the list entry's single child, with uneven padding, and sets
 * LockWhenToggledOn. MainPanel is public so content can be added to it.
 */
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;

namespace Calratec.CandideUI.Components.Displays;

public class CandideListItem : CalratecListBase
{
    public readonly CandidePanel MainPanel;

    public CandideListItem()
    {
        MainPanel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        SetChild(MainPanel); 
        
        Padding = new CandideThickness(2, 2, 6, 3);
        HorizontalAlignment = HorizontalAlignment.Stretch;
        LockWhenToggledOn = true;
    }
}
