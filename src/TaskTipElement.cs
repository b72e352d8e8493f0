/*
 * Animates one task tip card through the phases kept in m_TipState. BeginShowTip rotates the card
 * upright while sliding it to x -173, ShowTipOver marks it resting, HideTip tilts it and slides it
 * to x 300, and EndShowTip restores the saved transform and deactivates it. ElementTargetChange
 * pushes the card 346 units further left when a newer tip arrives. m_AutoHide holds a hide request
 * that arrives before the entry finishes, and deactivation returns the card to the parent panel's
 * pool through OnDisable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskTipElement : MonoBehaviour
{
    public enum TaskTipElementState
    {
        eTTES_None = 0,
        eTTES_MoveIn,
        eTTES_Stay,
        eTTES_MoveOut
    }

    public TaskTipUIPanel m_ParentPanel;
    public Text m_TaskDesc;
    public Image m_TaskIcon;
    public UnityEvent m_TipAnimEvent;

    private Vector3 _OriginPos;
    private Vector3 _OriginAngle;

    [HideInInspector]
    public bool m_ShowOver = false;
    [HideInInspector]
    public bool m_AutoHide = false;

    public Tweener _InTweener;
    public Tweener _OutTweener;

    public TaskTipElementState m_TipState;

    /// <summary>
    /// X position the card is heading to or resting at. It starts at -173 and drops 346 per newer
    /// tip: after two newer tips it is -865.
    /// </summary>
    public float m_TargetPos;

    public void SetContent ( TaskLogic.TaskNode taskNode )
    {
        // Content is left unchanged when either UI field is unassigned.
        if ( null == m_TaskDesc || null == m_TaskIcon )
            return;

        m_TaskIcon.sprite = taskNode.m_TaskIcon;
        m_TaskDesc.text = taskNode.m_Data.task_title;
    }

    public void BeginShowTip ()
    {
        m_ShowOver = false;
        m_AutoHide = false;
        // Saved so that EndShowTip can return the card to this pose for reuse from the pool.
        _OriginPos = this.transform.localPosition;
        _OriginAngle = this.transform.localEulerAngles;

        this.gameObject.SetActive ( true );
        if ( null != m_TipAnimEvent )
            m_TipAnimEvent.Invoke();

        // The rotation (0.4 s delay plus 1.2 s) outlasts the 0.4 s slide, so its completion ends
        // the MoveIn phase.
        Tweener move = transform.DOLocalRotate ( new Vector3 ( 0, 0, 0 ), 1.2f ,RotateMode.Fast);
        move.delay = 0.4f;
        move.easeType = Ease.OutElastic;
        move.OnComplete(() =>
        {
            ShowTipOver();
        });

        _InTweener = transform.DOLocalMoveX ( -173, 0.4f );
        _InTweener.easeType = Ease.OutQuad;

        m_TipState = TaskTipElementState.eTTES_MoveIn;
        m_TargetPos = -173f;
    }

    public void ShowTipOver ()
    {
        m_TipState = TaskTipElementState.eTTES_Stay;
        m_ShowOver = true;

        // Runs a hide that was requested while the card was still entering.
        if ( m_AutoHide )
        {
            HideTip ();
        }
    }

    public void EndShowTip ()
    {
        m_ShowOver = false;
        m_AutoHide = false;

        transform.localPosition = _OriginPos;
        transform.localEulerAngles = _OriginAngle;
        this.gameObject.SetActive ( false );

        m_TipState = TaskTipElementState.eTTES_None;
    }

    public void HideTip ()
    {
        transform.localEulerAngles = new Vector3 ( 0, 0, -20 );

        Tweener move = transform.DOLocalRotate ( new Vector3 ( 0, 0, 0 ), 1.2f, RotateMode.Fast );
        move.delay = 1;
        move.easeType = Ease.OutQuad;
        move.OnComplete ( () =>
        {
            EndShowTip ();
        } );

        Tweener moveOut = transform.DOLocalMoveX ( 300, 0.4f );
        moveOut.easeType = Ease.OutQuad;

        m_TipState = TaskTipElementState.eTTES_MoveOut;
    }

    public void ElementTargetChange()
    {
        switch(m_TipState)
        {
            case TaskTipElementState.eTTES_None:
                break;
            case TaskTipElementState.eTTES_MoveIn:
                // While entering, the running slide is killed and restarted toward the new target.
                // A resting card jumps straight there. Cards in None or MoveOut do not move.
                _InTweener.Kill(false);
                m_TargetPos -= 346;
                _InTweener = transform.DOLocalMoveX(m_TargetPos, 0.4f, false);
                _InTweener.easeType = Ease.OutQuad;
                _InTweener.PlayForward();
                break;
            case TaskTipElementState.eTTES_MoveOut:
                break;
            case TaskTipElementState.eTTES_Stay:
                m_TargetPos -= 346;
                transform.localPosition = new Vector3(m_TargetPos, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Runs on any deactivation, including the one done by EndShowTip.
    /// </summary>
    void OnDisable()
    {
        m_ParentPanel.PushEmptyTipElement ( this );
    }

}
