/*
 * Builds a window whose frame is a sprite-sheet image, with its visible size cropped by pixel
 * offsets from CustomBackgroundArgs. A root panel holds the background image and an interaction
 * panel that both stretch over it. SetArgs positions the image and sizes the window. The SetChild
 * and RemoveChild overrides put caller content inside the interaction panel instead of replacing
 * the root.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Exceptions;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Windows;

public class CandideCustomGraphicsWindow : CandideWindow
{
    private readonly CandideImage _backgroundImage;

    public SpriteSheet SpriteSheet
    {
        get => _backgroundImage.SpriteSheet;
        set
        {
            // Only sheets of the same size are accepted, because Width and Height were derived
            // from the sheet size in SetArgs and are not recomputed here.
            if (_backgroundImage.SpriteSheet.SpriteWidth != value.SpriteWidth ||
                _backgroundImage.SpriteSheet.SpriteHeight != value.SpriteHeight)
            {
                throw new CalratecUiException("Background image and the new background image do not have the same proportions");
            }
            _backgroundImage.SpriteSheet = value;
        }
    }
    public int BackgroundFrame
    {
        get => _backgroundImage.Frame;
        set => _backgroundImage.Frame = value;
    }

    private readonly CandidePanel _interactionPanel;

    private Point TopLeftOffset;
    private Point BottomRightOffset;
    private CandideUiElement? _internalChild = null;
    
    protected CandidePanel Panel;

    public CandideCustomGraphicsWindow(CustomBackgroundArgs args) : base(WindowGraphics.None)
    {
        Panel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        _backgroundImage = new();
        Panel.AddChild(_backgroundImage);
            
        _interactionPanel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        Panel.AddChild(_interactionPanel);
        
        SetArgs(args);

        // Calls the base version because the override below would place Panel inside its own
        // interaction panel.
        base.SetChild(Panel);
    }

    public void SetArgs(CustomBackgroundArgs args)
    {
        TopLeftOffset = args.TopLeftPixelOffset;
        BottomRightOffset = args.BottomRightPixelOffset;
        _backgroundImage.SpriteSheet = args.SpriteSheet;
        // Shifts the image up and left by the scaled top-left offset, so that border lies before
        // the window's origin.
        _backgroundImage.Top = -TopLeftOffset.Y * CandideUiSystem.Scale;
        _backgroundImage.Left = -TopLeftOffset.X * CandideUiSystem.Scale;
        _backgroundImage.Frame = args.Frame;

        // Crops both offsets from the sprite size. A 100x60 sprite with offsets (4,3) and (6,5)
        // gives Width 90 and Height 52.
        Width = args.SpriteSheet.SpriteWidth - TopLeftOffset.X - BottomRightOffset.X;
        Height = args.SpriteSheet.SpriteHeight - TopLeftOffset.Y - BottomRightOffset.Y;
    }

    public override void SetChild(CandideUiElement child)
    {
        // Setting the same child again does nothing, so it is not cleared and re-added.
        if (!ReferenceEquals(_internalChild, child))
        {
            _internalChild = child;
            _interactionPanel.ClearChildren();
            _interactionPanel.AddChild(_internalChild);
        }
    }

    public override void RemoveChild()
    {
        _internalChild = null;
        _interactionPanel.ClearChildren();
    }
}
