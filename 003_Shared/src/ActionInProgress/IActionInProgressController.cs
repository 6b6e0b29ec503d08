/*
 * Controller contract: a permission check, a progress query, and finished, progress-done and left
 * notifications.
 */
namespace Shared.ActionInProgress;

public interface IActionInProgressController
{
    void OnActionFinished(bool critical);

    void OnActionProgressDone(bool critical, float progress);

    void OnActionLeft();

    bool VerifyCanPerformAction();

    float GetCurrentActionProgress();
}
