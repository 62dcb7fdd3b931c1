/*
 * Checks skeletal animation against a three-bone model: interpolating keyframes, composing each
 * bone with its parent, looping or holding past the end, and falling back to the model's own pose.
 * Both tests load the same written model and clip through one helper.
 */
using System;
using Abi_2_Library.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J20_SkeletalAnimationTests
    {
        /// <summary>
        /// Writes one keyframe as a bone index, a time and a transform.
        /// </summary>
        private static void Key(Xnb x, int bone, int ms, Matrix transform)
        {
            x.Obj<KeyframeReader>(k => k.Int(bone).Time(TimeSpan.FromMilliseconds(ms)).Mat(transform));
        }

        // Bones root, child (under root) and tip (under child, with no keys); the clip moves root from x 0 to
        // 10 over a second and keeps child 5 up.
        private static void Load(TestGame game, out Model model, out AnimationClip clip)
        {
            Xnb.Write(game.ContentRoot, "models/body", x => x.Obj<ModelReader>(m =>
            {
                // Three bones follow, each given as a name, a parent index (-1 for the root) and
                // its own transform.
                m.W.Write(3);
                m.W.Write("root"); m.W.Write(-1); Xnb.WriteMatrix(m.W, Matrix.Identity);
                m.W.Write("child"); m.W.Write(0); Xnb.WriteMatrix(m.W, Matrix.CreateTranslation(0, 1, 0));
                m.W.Write("tip"); m.W.Write(1); Xnb.WriteMatrix(m.W, Matrix.CreateTranslation(0, 0, 2));
            }));
            Xnb.Write(game.ContentRoot, "models/body_anim", x => x.Obj<AnimationDataReader>(a =>
                a.Obj(typeof(DictionaryReader<string, AnimationClip>), d =>
                {
                    d.W.Write(1);
                    d.Str("walk").Obj<AnimationClipReader>(c =>
                    {
                        c.Time(TimeSpan.FromSeconds(1));
                        c.Obj(typeof(DictionaryReader<string, KeyframeSet>), s =>
                        {
                            s.W.Write(2);
                            // Root has keys at 0 and 1000 ms moving it to x 0 and x 10. Both of
                            // child's keys hold it 5 up.
                            s.Str("root").Obj<KeyframeSetReader>(k => k.List<Keyframe>(2, (l, i) => Key(l, 0, i * 1000, Matrix.CreateTranslation(i * 10, 0, 0))));
                            s.Str("child").Obj<KeyframeSetReader>(k => k.List<Keyframe>(2, (l, i) => Key(l, 1, i * 1000, Matrix.CreateTranslation(0, 5, 0))));
                        });
                    });
                })));
            model = game.Content.Load<Model>("models/body");
            clip = game.Content.Load<AnimationData>("models/body_anim").AnimationClips["walk"];
            clip.Decompose();
            // Preparing the clip for this model gives its keyframe sets the model's bone indices.
            clip.OptimizeModel(model);
        }

        [Fact]
        public void J20_SkeletalAnimation()
        {
            using (TestGame game = new TestGame().Start())
            {
                Model model;
                AnimationClip clip;
                Load(game, out model, out clip);
                // Tip has no keys, so its slot in the index table is null.
                Assert.Null(clip.KeyframesetbyIndex[2]);
                AnimationPlayer player = new AnimationPlayer(model);

                TimeSpan time = TimeSpan.FromMilliseconds(500);
                player.Update(clip, ref time);
                Assert.Equal(new Vector3(5, 0, 0), player.Transform[0].Translation);
                // At 500 ms root is halfway, at x 5. Child's key replaces its own 1-up offset with
                // 5 up, and tip keeps its 2-forward offset, giving (5, 5, 2).
                Assert.Equal(new Vector3(5, 5, 0), player.Transform[1].Translation);
                Assert.Equal(new Vector3(5, 5, 2), player.Transform[2].Translation);

                // Looping wraps past the end; otherwise the last keyframe holds.
                time = TimeSpan.FromMilliseconds(1250);
                player.Update(clip, ref time);
                // 1250 ms wraps to 250 ms, which puts root at x 2.5.
                Assert.Equal(new Vector3(2.5f, 0, 0), player.Transform[0].Translation);
                player.IsLoop = false;
                player.Update(clip, ref time);
                // The time passed in is still past the one-second end, so root holds its last key
                // at x 10 and the set reports that it has ended.
                Assert.Equal(new Vector3(10, 0, 0), player.Transform[0].Translation);
                Assert.True(clip.Keyframeset["root"].IsEnd(time, false));
                // A one-shot clip starts from its first key.
                time = TimeSpan.Zero;
                player.Update(clip, ref time);
                Assert.Equal(Vector3.Zero, player.Transform[0].Translation);
            }
        }

        [Fact]
        public void WithoutAClipTheModelsOwnPoseIsUsed()
        {
            using (TestGame game = new TestGame().Start())
            {
                Model model;
                AnimationClip clip;
                Load(game, out model, out clip);
                AnimationPlayer player = new AnimationPlayer(model);
                TimeSpan time = TimeSpan.Zero;
                player.Update(null, ref time);
                // Tip composes the identity root, child's 1 up and its own 2 forward into (0, 1,
                // 2).
                Assert.Equal(new Vector3(0, 1, 2), player.Transform[2].Translation);

                // A clip not optimised for the model finds its bones by name.
                AnimationClip byName = new AnimationClip(clip.Totaltime, clip.Keyframeset);
                time = TimeSpan.FromMilliseconds(500);
                player.Update(byName, ref time);
                Assert.Equal(new Vector3(5, 5, 2), player.Transform[2].Translation);
                // GetTopKeyFrame gives the root's transform at this time, which is x 5.
                Assert.Equal(new Vector3(5, 0, 0), player.GetTopKeyFrame(clip, time).Translation);
            }
        }
    }
}
