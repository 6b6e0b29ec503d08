namespace Calratec.CalratecUI.Containers;

/// <summary>
/// Stack panel whose orientation is fixed to horizontal.
/// </summary>
public class CalratecHorizontalStackPanel : CalratecStackPanel
{
    public override Orientation Orientation => Orientation.Horizontal;
}
