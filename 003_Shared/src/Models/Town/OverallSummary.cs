/*
 * Two outcomes; Success is another name for Successful, both zero.
 */
using System.Text.Json.Serialization;

namespace Shared.Models.Town;

public enum OverallSummary
{ // For HistoryVoteResult
    Successful,
    Fail,

    Success = Successful,
}
