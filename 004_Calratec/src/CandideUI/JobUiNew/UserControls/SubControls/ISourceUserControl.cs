/*
 * Contract for a control that takes its state from a SourceModel through SetState.
 */
using ObteRa.Models;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public interface ISourceUserControl
{
    void SetState(SourceModel sourceModel);
}
