/*
 * Shows money through a CoinsHolderDisplay and animates changes by counting from the shown amount
 * toward the new one. SetMoney records the target and picks an animation duration from the size of
 * the change. Update then interpolates the shown amount over that duration and finally snaps it to
 * the target. Every change to the shown amount goes through CurrentDisplayMoney, which pushes it
 * on to the coins.
 */
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using Shared.Helpers;

namespace Calratec.CandideUI.Components.Displays;

public class MoneyDisplay : CandidePanel
{
    public readonly CoinsHolderDisplay CoinsDisplay;

    private ulong _previousDisplayMoney;
    private ulong _money;
    private ulong _currentDisplayMoney;

    public ulong Money => _money;

    private ulong CurrentDisplayMoney
    {
        get => _currentDisplayMoney;
        set
        {
            _currentDisplayMoney = value;
            CoinsDisplay.Money = _currentDisplayMoney;
        }
    }

    public void SetMoney(ulong value, bool skipAnimation = false)
    {
        if (_money == value)
        {
            // Setting the same value again still finishes an animation in progress at once when
            // skipAnimation is true.
            if (skipAnimation && CurrentDisplayMoney != _money)
            {
                CurrentDisplayMoney = _money;
                _previousDisplayMoney = CurrentDisplayMoney;
            }
            
            return;
        }

        Timer = 0;
        // Because it starts from the amount currently shown and a zero timer, a change made during
        // an animation continues from where the display is.
        _previousDisplayMoney = CurrentDisplayMoney;
        float distance = Microsoft.Xna.Framework.MathHelper.Distance(value, _previousDisplayMoney);

        // Changes of 2 or less snap. Otherwise AnimationSpeed is a duration in seconds: for
        // example, 100 to 130 is a distance of 30 and takes 0.5 s. Changes above 200 keep whatever
        // duration was last set, initially 1.
        if (distance <= 2)
        {
            skipAnimation = true;
        }
        else if (distance <= 10)
        {
            AnimationSpeed = 0.25f;
        }
        else if (distance <= 50)
        {
            AnimationSpeed = 0.5f;
        }
        else if (distance <= 100)
        {
            AnimationSpeed = 1f;
        }
        else if (distance <= 200)
        {
            AnimationSpeed = 1.5f;
        }
        
        _money = value;

        if (skipAnimation)
        {
            CurrentDisplayMoney = _money;
            _previousDisplayMoney = CurrentDisplayMoney;
        }
    }

    private float AnimationSpeed = 1;

    public MoneyDisplay()
    {
        Padding = new CandideThickness(1);

        CoinsDisplay = new CoinsHolderDisplay
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom
        };
        AddChild(CoinsDisplay);
    }
    
    private float Timer;
    public override void Update(GameTime gameTime)
    {
        if (_money != _currentDisplayMoney)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Going from 100 to 130 over 0.5 s, a Timer of 0.25 gives 115. The cast to ulong drops
            // any fraction, and the snap below makes the display land exactly on the target once
            // the duration is reached.
            CurrentDisplayMoney = (ulong)LerpPrecise(_previousDisplayMoney, _money, (Timer / AnimationSpeed));
            
            if (Timer >= AnimationSpeed)
                CurrentDisplayMoney = _money;
        }
        
        base.Update(gameTime);
    }
    
    public static double LerpPrecise(double value1, double value2, double amount)
    {
        return (1.0 - amount) * value1 + value2 * amount;
    }
    
    public override CandideUiElement? GetFocusable()
    {
        // A zero balance makes this display unfocusable.
        if (Money == 0)
            return null;
        return base.GetFocusable();
    }

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        return base.OnControllerNavigation(navigation);
    }
}
