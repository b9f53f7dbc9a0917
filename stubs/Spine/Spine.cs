// Stand-in for the Spine runtime (Spine, Spine.Unity): no skeleton is drawn. A SkeletonAnimation
// reads the animations of its skeleton JSON (the "<object name>.json" text asset of a loaded
// bundle) so that durations and the mix table are real.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();

        // The duration of an animation is the latest "time" key of any of its timelines.
        public static SkeletonData FromJson(string json)
        {
            SkeletonData data = new SkeletonData();
            JsonData root = JsonMapper.ToObject(json);
            if (root.IsObject && root.ContainsKey("animations"))
            {
                foreach (string name in root["animations"].Keys)
                {
                    data.Animations.Add(new Animation(name, LastTime(root["animations"][name])));
                }
            }
            return data;
        }

        static float LastTime(JsonData node)
        {
            float max = 0;
            if (node.IsObject)
            {
                foreach (string key in node.Keys)
                {
                    JsonData v = node[key];
                    max = Math.Max(max, key == "time" && (v.IsDouble || v.IsInt) ? (float)ToDouble(v) : LastTime(v));
                }
            }
            else if (node.IsArray)
            {
                for (int i = 0; i < node.Count; i++)
                {
                    max = Math.Max(max, LastTime(node[i]));
                }
            }
            return max;
        }

        static double ToDouble(JsonData v)
        {
            return v.IsInt ? (int)v : (double)v;
        }

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }

    public class AnimationStateData
    {
        readonly Dictionary<KeyValuePair<Animation, Animation>, float> mixes = new Dictionary<KeyValuePair<Animation, Animation>, float>();

        public SkeletonData SkeletonData { get; private set; }
        public float DefaultMix { get; set; }

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null)
            {
                throw new ArgumentNullException("skeletonData");
            }
            SkeletonData = skeletonData;
        }

        public void SetMix(string fromName, string toName, float duration)
        {
            Animation from = SkeletonData.FindAnimation(fromName), to = SkeletonData.FindAnimation(toName);
            if (from == null || to == null)
            {
                throw new ArgumentException("Animation not found: " + (from == null ? fromName : toName));
            }
            SetMix(from, to, duration);
        }

        public void SetMix(Animation from, Animation to, float duration)
        {
            if (from == null || to == null)
            {
                throw new ArgumentNullException(from == null ? "from" : "to");
            }
            mixes[new KeyValuePair<Animation, Animation>(from, to)] = duration;
        }

        public float GetMix(Animation from, Animation to)
        {
            float duration;
            return mixes.TryGetValue(new KeyValuePair<Animation, Animation>(from, to), out duration) ? duration : DefaultMix;
        }
    }

    public class TrackEntry
    {
        public Animation Animation;
        public bool Loop;
        public float MixDuration;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationStateData Data { get; private set; }

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        /// <summary>
        /// Only the entry and its mix time are recorded; unlike Spine's AnimationState, nothing
        /// here advances time, queues entries or raises events.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName);
            }
            TrackEntry current;
            tracks.TryGetValue(trackIndex, out current);
            TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop };
            entry.MixDuration = current == null ? 0 : Data.GetMix(current.Animation, animation);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public float defaultMix;
        public TextAsset skeletonJSON;
        SkeletonData skeletonData;

        /// <summary>
        /// The quiet argument is ignored, and with no skeletonJSON this returns null without
        /// logging, while Spine's SkeletonDataAsset logs an error unless quiet is true; that null
        /// then makes the state getter below throw ArgumentNullException.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null && skeletonJSON != null)
            {
                skeletonData = SkeletonData.FromJson(skeletonJSON.text);
            }
            return skeletonData;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        SkeletonDataAsset dataAsset;
        AnimationState animationState;

        /// <summary>
        /// In Spine this asset comes from a field set in the editor; here it is made on first read
        /// and its JSON is found by the object's name, so an instance named Hero(Clone) takes the
        /// first loaded bundle entry whose file name is hero.json.
        /// </summary>
        public SkeletonDataAsset SkeletonDataAsset
        {
            get
            {
                if (dataAsset == null)
                {
                    dataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
                    dataAsset.skeletonJSON = FindSkeletonJson(name.Replace("(Clone)", string.Empty));
                }
                return dataAsset;
            }
        }

        public AnimationState state
        {
            get
            {
                if (animationState == null)
                {
                    AnimationStateData data = new AnimationStateData(SkeletonDataAsset.GetSkeletonData(false));
                    data.DefaultMix = SkeletonDataAsset.defaultMix;
                    animationState = new AnimationState(data);
                }
                return animationState;
            }
        }

        static TextAsset FindSkeletonJson(string skeletonName)
        {
            foreach (AssetBundle bundle in AssetBundle.GetAllLoadedAssetBundles())
            {
                foreach (string asset in bundle.GetAllAssetNames())
                {
                    if (System.IO.Path.GetFileName(asset) == skeletonName.ToLower() + ".json")
                    {
                        return bundle.LoadAsset<TextAsset>(asset);
                    }
                }
            }
            return null;
        }
    }
}
