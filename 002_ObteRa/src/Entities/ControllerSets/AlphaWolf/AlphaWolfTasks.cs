using ObteRa.Entities.ControllerSets.Wolf;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.AlphaWolf;

/// <summary>
/// The pack leader howls as a wolf does.
/// </summary>
public class AlphaWolf_HowlTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : Wolf_HowlTask(controller, args, onTaskDoneSendStatus);

/// <summary>
/// The pack leader bites as a wolf does.
/// </summary>
public class AlphaWolf_AttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : Wolf_AttackTask(controller, args, onTaskDoneSendStatus);
