using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using System.Linq;

/// <summary>
/// 별 점수를 조정하는 컨트롤러
/// </summary>
public class ScoreBox : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler,IScrollHandler
{
    /// <summary>
    /// 현재 점수
    /// </summary>
    [SerializeField] int _currentScore;
    /// <summary>
    /// 스코어 이미지 개체배열
    /// </summary>
    [SerializeField] GameObject[] Scores;

    /// <summary>
    /// 최대 점수
    /// </summary>
    int _maxScore;
    /// <summary>
    /// Hover 확인용
    /// </summary>
    bool bHovering;
    /// <summary>
    /// 점수 변경 이벤트 콜백
    /// </summary>
    public Action<int> OnChangedScore_Event;

    /// <summary>
    /// 현재 점수
    /// </summary>
    public int CurrentScore { get { return _currentScore; } }

    /// <summary>
    /// 최대 점수
    /// </summary>
    public int MaxScore { get { return Scores.Length; } }

    private void OnEnable()
    {
        
    }

    public void Update()
    {
    }

    /// <summary>
    /// 스코어 박스 초기화
    /// </summary>
    public void Initalize()
    {
        bHovering = false;       

        _currentScore = 0;
        Scores.ToList().ForEach(Iter => { Iter.SetActive(false); });
    }
    /// <summary>
    /// 스코어 박스 초기화
    /// </summary>
    public void Initalize(Sprite ScoreImage)
    {
        Scores.ToList().ForEach(iter => {
            iter.GetComponent<Image>().sprite = ScoreImage;
        });
        Initalize();
    }
    /// <summary>
    /// 점수 증감 함수
    /// </summary>
    /// <param name="Score"></param>
    public void AddScore(int Score)
    {
        // A zero change counts as negative, but it makes no difference because the equal-score
        // check returns first.
        int Multi = Score > 0 ? 1 : -1;
        int ScoreResult = _currentScore + Score;

        // The score is clamped to 0..MaxScore, the number of star images. For example, 5 + 1 with
        // 5 images stays 5, which equals the current score and returns early.
        ScoreResult = Mathf.Clamp(ScoreResult, 0, MaxScore);
        if (ScoreResult == _currentScore)
            return;

        /// 0개일 경우
        if (ScoreResult == 0)
        {
            // Reaching zero hides only the first star. That is enough only for steps of one.
            Scores[0].SetActive(false);
        }
        /// 1~5개일 경우
        else if (Multi > 0)
        {
            // Only the star at the new count is shown, which assumes the score rises one at a
            // time.
            Scores[ScoreResult - 1].SetActive(true);
            Singleton<AudioManager>.Instance.PlayEffectAudio(AudioManager.EffectType.AddScore);
        }
        /// -1
        else
        {
            // The star at the old count is hidden, so each decrease removes the topmost star.
            Scores[_currentScore - 1].SetActive(false);
            Singleton<AudioManager>.Instance.PlayEffectAudio(AudioManager.EffectType.DecreaseScore);
        }

        _currentScore = ScoreResult;

        if(OnChangedScore_Event != null)
        {
            OnChangedScore_Event(_currentScore);
        }

    }

    /// <summary>
    /// 마우스 클릭 이벤트 콜백
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                AddScore(1);
                break;
            case PointerEventData.InputButton.Right:
                AddScore(-1);
                break;
        }

    }

    /// <summary>
    /// Hover 이벤트 콜백 함수
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        bHovering = true;
    }
    /// <summary>
    /// Hover 이벤트 콜백 함수
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        bHovering = false;
    }

    /// <summary>
    /// 마우스 휠 이벤트
    /// </summary>
    /// <param name="eventData"></param>
    public void OnScroll(PointerEventData eventData)
    {
        if(eventData.scrollDelta.y > 0)
        {
            AddScore(1);
        }
        else if(eventData.scrollDelta.y < 0)
        {
            // A zero scroll delta, such as a horizontal scroll, changes nothing.
            AddScore(-1);
        }
    }
}
