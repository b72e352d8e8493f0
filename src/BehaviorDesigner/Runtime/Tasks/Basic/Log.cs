/*
 * Task that writes its text to the log, as an error or a normal entry, in a single update and then
 * succeeds.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic
{
    [TaskDescription("Log is a simple task which will output the specified text and return success. It can be used for debugging.")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=16")]
    [TaskIcon("{SkinColor}LogIcon.png")]
    public class Log : Action
    {
        [Tooltip("Text to output to the log")]
        public SharedString text;
        [Tooltip("Is this text an error?")]
        public SharedBool logError;

        public override TaskStatus OnUpdate()
        {
            if (logError.Value)
            {
                DebugWrapper.GetInstance().LogError(text, null);
            }
            else
            {
                DebugWrapper.GetInstance().Log(text);
            }

            // Succeeds on the same tick it logs, so a parent sequence moves on without waiting.
            return TaskStatus.Success;
        }

        /// <summary>
        /// Defaults are restored through implicit conversions: empty text and non-error logging.
        /// </summary>
        public override void OnReset()
        {
            text = string.Empty;
            logError = false;
        }
    }
}
