/*
 * A hidden action that cannot be cancelled and completes in one step. Update counts Timer down
 * from the given length and marks a hit once it reaches zero. DoProgress sets the done flag and
 * reports the finish to the controller. Progress reads 0 until then and RequiredProgress
 * afterwards.
 */
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.ActionInProgress;
using Shared.Entity;

namespace Calratec.ActionInProgress
{
	public class WoodChoppingActionInProgress : ClientActionInProgress
	{
		
		private bool _isDone;

		public override bool Verify()
		{
			return true;
		}

		public override float CurrentProgress
		{
			get
			{
				if (!_isDone)
					return 0;

				return RequiredProgress;
			}
		}

		public override void DoProgress(float progress)
		{
			_isDone = true;
			Controller.OnActionFinished(HitInfo.Critical);
		}

		public override void OnFail(bool faultyHit)
		{
			
		}

		public override void Draw(SpriteBatch batch)
		{
			
		}

		public override void Update(float dt)
		{
			Timer -= dt;
			if (Timer <= 0)
			{
				HitInfo.IsHit = true;
			}
		}

		public WoodChoppingActionInProgress(EntityWrapper entity, IActionInProgressController controller, float length) : base(new ActionInProgressHitArea[]{}, entity, ActionInProgressAnimation.SIMPLE, controller, length)
		{
			Timer = length;
			ManuallyCancellable = false;
		}
	}
}
