/*
 * Custom yield instructions that pause a Unity coroutine until a DOTween tween reaches a state:
 * completed, rewound, killed, a number of loops done, a position reached, or first started. Each
 * keeps the tween it was given, and Unity polls keepWaiting every frame. Every one also stops
 * waiting once the tween is no longer active, so a killed tween frees the coroutine instead of
 * holding it forever.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting => t.active && !t.IsComplete();
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }

            /// <summary>
            /// Keeps waiting until the tween has played at least once and position times (completed
            /// loops + 1) drops to zero, which means it is back at its start.
            /// </summary>
            public override bool keepWaiting => t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0);
        }

        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForKill(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting => t.active;
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly int elapsedLoops;

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }

            public override bool keepWaiting => t.active && t.CompletedLoops() < elapsedLoops;
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly float position;

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }

            /// <summary>
            /// The position is scaled by completed loops plus one. For example, position 0.5 with
            /// one loop done counts as 1.0.
            /// </summary>
            public override bool keepWaiting => t.active && t.position * (t.CompletedLoops() + 1) < position;
        }

        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            public WaitForStart(Tween tween)
            {
                t = tween;
            }

            public override bool keepWaiting => t.active && !t.playedOnce;
        }
    }
}
