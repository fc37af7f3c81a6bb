/*
 * Completes the first tutorial step the first time MovePlayer.current raises onChange. The
 * listener removes itself so later changes are ignored, the ring and arrow shrink to nothing, and
 * UIScreenTutorialFinish is told the step is complete if it is registered.
 */
using UnityEngine;
using DG.Tweening;

public class UIScreenTutorial1 : MonoBehaviour {

    [SerializeField]
    private Transform ring;

    [SerializeField]
    private Transform arrow;

    void Start()
    {
        MovePlayer.current.onChange.AddListener(OnPlayerChange);
    }

    void OnDestroy()
    {
        MovePlayer.current.onChange.RemoveListener(OnPlayerChange);
    }

    void OnPlayerChange()
    {
        MovePlayer.current.onChange.RemoveListener(OnPlayerChange);
        
        ring.DOScale(0, 0.4f).SetEase(Ease.InBack);
        arrow.DOScale(0, 0.3f);

        UIScreenTutorialFinish screen = UIScreen.GetScreen<UIScreenTutorialFinish>();
        if (screen)
        {
            screen.Complete();
        }
    }
}
