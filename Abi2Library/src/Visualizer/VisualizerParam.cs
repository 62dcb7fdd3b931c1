/*
 * Holds a visualizer's parameter records and looks them up by group and argument name. Each typed
 * getter reads the matching field of the record found.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Abi_2_Library.Visualizer
{
    public class VisualizerParam
    {
        /// <summary>
        /// パラメータのリスト
        /// </summary>
        public List<VisualizerParamRecord> Params;

        public VisualizerParamRecord FindParamRecord(string group,string argument)
        {
            // Linear scan in list order, so when group and argument pairs repeat, the first one
            // wins. Params must be set before any lookup.
            for (int x = 0; x < Params.Count; x++)
            {
                if (Params[x].group == group && Params[x].argument == argument)
                {
                    return Params[x];
                }
            }
            // When nothing matches, a freshly constructed record is returned, so the typed getters
            // give whatever value that record holds instead of failing.
            return new VisualizerParamRecord();
        }

        public string GetStringParam(string group, string argument)
        {
            return FindParamRecord(group, argument).string_value;
        }

        public bool GetBoolParam(string group, string argument)
        {
            return FindParamRecord(group, argument).bool_value;
        }
    
        public int GetIntParam(string group, string argument)
        {
            return FindParamRecord(group, argument).int_value;
        }

        public float GetFloatParam(string group, string argument)
        {
            return FindParamRecord(group, argument).float_value;
        }

        public Rectangle GetRectParam(string group, string argument)
        {
            return FindParamRecord(group, argument).rect_value;
        }

        public Vector3 GetVector3Param(string group, string argument)
        {
            return FindParamRecord(group, argument).vector3_value;
        }

        public Color GetColorParam(string group, string argument)
        {
            return FindParamRecord(group, argument).color_value;
        }
    }
}
