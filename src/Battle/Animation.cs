using System;
using System.Windows.Forms;

namespace Battle
{
    /// <summary>
    /// Represents animation.
    /// </summary>
    public struct Animation
    {
        private int firstFrame;
        private int lastFrame;

        public Animation(int firstFrame, int lastFrame)
        {
            this.firstFrame = firstFrame;
            this.lastFrame = lastFrame;
        }

        /// <summary>
        /// Returns index of currently rendered frame.
        /// </summary>
        /// <param name="animationProgress">Animation progress.</param>
        public int GetFrame(float animationProgress)
        {
            // Progress in [0, 1) spreads evenly over the inclusive range; firstFrame 2, lastFrame
            // 5 gives 4 frames, so progress 0.5 gives frame 4.
            return firstFrame + (int)((lastFrame - firstFrame + 1) * animationProgress);
        }

        /// <summary>
        /// Returns index of next frame.
        /// </summary>
        /// <param name="animationProgress">Animation progress.</param>
        public int GetNextFrame(float animationProgress)
        {
            int frame = GetFrame(animationProgress);
            // After lastFrame the sequence wraps to firstFrame, so the animation loops.
            if (frame != lastFrame)
            {
                return frame + 1;
            }
            return firstFrame;
        }

        /// <summary>
        /// Returns the amount of next frame shown during current frame.
        /// </summary>
        /// <param name="animationProgress">Current animation progress.</param>
        public float GetFraction(float animationProgress)
        {
            float frame = animationProgress * (lastFrame - firstFrame + 1);
            // Only the fractional part is kept: with 4 frames, progress 0.6 lands at 2.4 and
            // yields 0.4.
            frame -= (float) Math.Floor(frame);
            return frame;
        }
    }
}
