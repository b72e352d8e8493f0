/*
 * Holds the option-select node passed as the last panel parameter while the panel is enabled and
 * clears it on disable; it only stores the node.
 */
using GameLogic;
using GameLogic.UIControl;
using SelbeRix.Config;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SelbeRix
{
    public class OptionalDialogUIPanel:UIPanelBase
    {
        TaskLogic.OptionSelectNode m_DialogData;
        #region Unity Func

        void OnEnable()
        {
            var param = LogicSingleton<UIPanelManager>.GetInstance().GetLastParam();
            if (param == null)
            {
                return;
            }

            // The as cast turns any parameter of another type into null.
            SetDialogData(param as TaskLogic.OptionSelectNode);
        }

        void OnDisable()
        {
            m_DialogData = null;
        }

        public void SetDialogData(TaskLogic.OptionSelectNode data)
        {
            m_DialogData = data;
        }
        #endregion
    }
}
