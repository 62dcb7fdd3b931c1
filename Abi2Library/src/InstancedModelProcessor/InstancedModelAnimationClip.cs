/*
 * Describes one baked animation clip and maps a play time to the offset of that frame's data. The
 * reader builds it from content read in the order clip offset, duration, frame count and bone
 * count.
 */
using System;
using Microsoft.Xna.Framework.Content;

namespace Abi_2_Library.InstancedModelProcessor
{
    public class InstancedModelAnimationClip
    {
        private float secondsToFrame;

        public int ClipOffset { get; private set; }
        public TimeSpan Duration { get; private set; }
        public int FrameCount { get; private set; }
        public int BoneCount { get; private set; }

        public InstancedModelAnimationClip(int clipOffset, TimeSpan duration, int frameCount, int boneCount)
        {
            ClipOffset = clipOffset;
            Duration = duration;
            FrameCount = frameCount;
            BoneCount = boneCount;
            // Frames per second. Example: 60 frames over 2 seconds gives 30, so 1.5 s maps to
            // frame 45.
            secondsToFrame = (float)(frameCount / duration.TotalSeconds);
        }

        public int GetClipOffset(float seconds)
        {
            var frame = (int)(secondsToFrame * seconds);
            if (frame < 0)
            {
                frame = 0;
            }
            if (frame >= FrameCount)
            {
                frame = FrameCount - 1;
            }
            // Each frame spans BoneCount × 2 entries after ClipOffset. Negative times clamp to the
            // first frame and times past the end clamp to the last.
            return ClipOffset + frame * BoneCount * 2;
        }
    }

    public class InstancedModelAnimationClipReader : ContentTypeReader<InstancedModelAnimationClip>
    {
        protected override InstancedModelAnimationClip Read(ContentReader input, InstancedModelAnimationClip existingInstance)
        {
            int clipOffset = input.ReadObject<int>();
            TimeSpan duration = input.ReadObject<TimeSpan>();
            int frameCount = input.ReadObject<int>();
            int boneCount = input.ReadObject<int>();

            return new InstancedModelAnimationClip(clipOffset, duration, frameCount, boneCount);
        }
    }
}
