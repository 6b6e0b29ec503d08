/*
 * Sets up the old wolf's server-side controller by resetting its state and registering named
 * factories that build wolf tasks and pass them to QueueTask. Each factory takes the action
 * arguments and a completion callback and returns whatever QueueTask returns.
 */
using System;
using System.Collections.Generic;
using LiteNetLib;
using Shared.Entity.Base;
using ObteRa.Entities.CommonTasks;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.Wolf;

public class ServerOldWolfController : EntityControllerBase
{
	/// <summary>
	/// Integer codes for the controller's State; this class itself only assigns Normal.
	/// </summary>
	public static class States
	{
		public const int Normal = 0;

		public const int Howling = 1;

		public const int ChargingAttack = 2;

		public const int HoldingCharge = 3;

		public const int StartAttacking = 4;

		public const int Attack = 5;

		public const int Growling = 6;

		public const int JustDied = 7;

		public const int StartAttackAnimation = 8;
	}

	public override void EntityInitialize()
	{
		State = States.Normal;

		// New collections replace any existing ones, so running this again discards earlier
		// generators and the previous task queue.
		TaskGenerators = new Dictionary<string, Func<ControllerActionArgs, Action<TaskStatus>, AbstractControllerTask>>();

		Tasks = new Queue<AbstractControllerTask>();

		// Dictionary.Add throws ArgumentException on a repeated key, so each task name must stay
		// unique.
		TaskGenerators.Add("WanderingTask", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) =>
		{
			return QueueTask(new WanderingTask(this, args, onTaskDone));
		});

		// IdleTask builds the same Wolf_HowlTask as the HowlTask entry below.
		TaskGenerators.Add("IdleTask", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) =>
		{
			return QueueTask(new Wolf_HowlTask(this, args, onTaskDone));
		});

		TaskGenerators.Add("ApproachTask", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) =>
		{
			return QueueTask(new Wolf_ApproachTask(this, args, onTaskDone));
		});

		TaskGenerators.Add("AttackSingleTarget1Task", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) =>
		{
			return QueueTask(new Wolf_AttackTask(this, args, onTaskDone));
		});

		TaskGenerators.Add("HowlTask", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) =>
		{
			return QueueTask(new Wolf_HowlTask(this, args, onTaskDone));
		});
	}
}
