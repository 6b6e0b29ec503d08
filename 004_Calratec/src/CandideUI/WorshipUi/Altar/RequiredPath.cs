/*
 * Start and end row and column numbers describing a required path.
 */
namespace Calratec.CandideUI.WorshipUi.Altar;

public struct RequiredPath
{
    public int StartRow;
    public int EndRow;
    public int StartColumn;
    public int EndColumn;
}
