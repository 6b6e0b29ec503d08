/*
 * A panel that starts a drag of its window when pressed and shows a translucent highlight over a
 * given area while hovered. Pressing sets the window's drag direction to Both. When the pointer
 * leaves and the window is not the element being dragged, the highlight and drag direction are
 * cleared, so a drag in progress continues after the pointer moves off.
 */
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Components;

public class CandideWindowAnchorDrag : CandidePanel
{
    public readonly CandideUiElement HighlightElement;

    private readonly CandideWindow _draggableParent;
    
    public CandideWindowAnchorDrag(CandideWindow draggableParent, Rectangle highlightArea)
    {
        _draggableParent = draggableParent;
        
        // The area's offset is multiplied by the UI scale, while its size is used as given.
        HighlightElement = new CandidePanel()
        {
            Width = highlightArea.Width,
            Height = highlightArea.Height,
            Left = highlightArea.Left * CandideUiSystem.Scale,
            Top = highlightArea.Top * CandideUiSystem.Scale,
        };
        
        AddChild(HighlightElement);
    }

    public override void OnMousePrimaryDown()
    {
        if (!Enabled)
            return;

        _draggableParent.DragDirection = DragDirection.Both;
        
        base.OnMousePrimaryDown();
    }

    public override void Update(GameTime gameTime)
    {
        if (!Enabled)
            return;

        if (IsHovered)
        {
            HighlightElement.Background = new Color(Color.White, 0.25f);
        }
        else if (MouseUiInputSystem.DraggedElement != _draggableParent)
        {
            HighlightElement.Background = null;
            _draggableParent.DragDirection = DragDirection.None;
        }

        base.Update(gameTime);
    }
}
