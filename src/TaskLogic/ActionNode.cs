/*
 * An xNode task-graph node whose inspector fields hold a texture size, a color, a texture, a
 * prefab, a layer name and a dialog fragment. When its data node is created, it overwrites three
 * fields of the inherited m_Data. They are set to a milestone task that fires on the
 * task-progress-point event and rewards coins.
 */
using System.Collections.Generic;
using TableUtil;
using UnityEngine;
using XNode;
using SelbeRix.Config;
using UnityEngine.Serialization;
using System;
using System.Linq;

namespace TaskLogic
{
    [CreateNodeMenu("")]
    [NodeWidth(400)]
    [NodeTint("#FFCCFF")]
    public class ActionNode : TaskNode
    {
        static int[] textureSizes = new int[] { 256, 512, 1024 };

        public int TextureSize;
        public int FriendlyTextureSize;
        public Color m_Color;
        public Texture m_Texture;

        public GameObject ActivePrefab;
        //在设计器中一级方便选择层级
        public string Layer;
        //方便表现类设置唯一ID
        public PBDialogFragment m_Action;

        public ActionNode()
        {
        }

        private static List<string> GetLayers()
        {
            // Unity has 32 layers. Indices 0 to 31 are mapped to their names, and unnamed layers,
            // which map to empty strings, are dropped.
            return Enumerable.Range(0, 32).Select(LayerMask.LayerToName).Where(s => s.Length > 0).ToList();
        }

        protected override void OnCreateDataNode(int dataId)
        {
            // The base setup runs first; the three assignments below then overwrite whatever it
            // left in these fields.
            base.OnCreateDataNode(dataId);
            m_Data.task_type = ETaskType.Task_Milestone;
            m_Data.event_code = ETriggerEvent.Event_TaskProgressPoint;
            m_Data.reward_type = EItemType.Item_Coin;
        }
    }
}
