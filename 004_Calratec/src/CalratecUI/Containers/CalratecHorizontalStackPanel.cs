/*
 * Stack panel whose orientation is fixed to horizontal by overriding the property.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
namespace Calratec.CalratecUI.Containers;

public class CalratecHorizontalStackPanel : CandideStackPanel
{
    public override Orientation Orientation => Orientation.Horizontal;
}
