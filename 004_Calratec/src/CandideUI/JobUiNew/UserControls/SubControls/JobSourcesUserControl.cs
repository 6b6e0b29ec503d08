/*
 * Keeps one control per job source in a vertical stack, keyed by source id. SetState hides the
 * stack for a null state and clears every control when the job id changes. It then creates
 * controls for sources it has not seen and passes later states to existing ones.
 */
using ObteRa.Models;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.State;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class JobSourcesUserControl : CandideVerticalStackPanel
{
    private Guid _jobId;
    private readonly Dictionary<Guid, ISourceUserControl> _sources = new();
    
    public void SetState(Guid jobId, JobSourcesState? state)
    {
        if (state == null!)
        {
            Visible = false;
            return;
        }
        
        Visible = true;
        // _jobId starts as Guid.Empty, so the first call also clears, though there is nothing to
        // remove yet.
        if (_jobId != jobId)
        {
            ClearChildren();
            _sources.Clear();
        }

        _jobId = jobId;
        
        foreach (var source in state.Sources)
        {
            if (!_sources.TryGetValue(source.Id, out var control))
            {
                // Only fuel sources get a control. Other types are skipped and checked again on
                // every call.
                if (source.Type == SourceType.FuelSource)
                {
                    var fuel = new FuelSourceUserControl(source, jobId)
                    {
                        ControllerUseDefaultNavigation = true
                    };
                    _sources[source.Id] = fuel;
                    AddChild(fuel);
                }
            }
            else
            {
                // A new control takes its first state from its constructor, so SetState is called
                // only for controls that already existed.
                control.SetState(source);
            }
        }
    }
}
