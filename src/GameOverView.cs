/*
 * Shows one end-of-match panel for both outcomes. ShowWin and ShowLose write fixed TextMeshPro
 * rich-text strings into the title and subtitle, then activate the root, and Hide deactivates it.
 * A click on the restart button is passed on as RestartRequested, which GameController uses to
 * reload the scene.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Jam.ItGrows
{
    public sealed class GameOverView : MonoBehaviour
    {
        /// <summary>
        /// The button listener is added in OnEnable and removed in OnDisable, so it follows this
        /// component's enabled state rather than this root's active state.
        /// </summary>
        [SerializeField] private GameObject _root;
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _subtitle;
        [SerializeField] private Button _restartButton;

        public event Action RestartRequested;

        /// <summary>
        /// Size and color tags style the text, and \r\n sequences break the lines. The win and lose
        /// titles are the same text; only the subtitles differ, in their result lines and in green
        /// versus red color.
        /// </summary>
        private const string WinTitleText =
            "<size=14><color=#9AA0A6>СЕКРЕТНАЯ ЛАБОРАТОРИЯ</color></size>\r\n\r\n" +
            "<b><size=30><color=#E6E6E6>ОТЧЁТ ОБ ЭКСПЕРИМЕНТЕ</color></size></b>";

        private const string WinSubtitleText =
            "<size=18>\r\n" +
            "Результат: <color=#6CFF6C><b>КРИТИЧЕСКИЙ РОСТ</b></color>  \r\n" +
            "Сдерживание: <color=#6CFF6C><b>НЕВОЗМОЖНО</b></color>\r\n" +
            "</size>\r\n\r\n" +
            "<size=14><color=#9AA0A6>\r\nДальнейшее наблюдение прекращено.\r\n</color></size>";

        private const string LoseTitleText =
            "<size=14><color=#9AA0A6>СЕКРЕТНАЯ ЛАБОРАТОРИЯ</color></size>\r\n\r\n" +
            "<b><size=30><color=#E6E6E6>ОТЧЁТ ОБ ЭКСПЕРИМЕНТЕ</color></size></b>";

        private const string LoseSubtitleText =
            "<size=18>\r\n" +
            "Результат: <color=#FF6C6C><b>ОБЪЕКТ УНИЧТОЖЕН</b></color>  \r\n" +
            "Эксперимент: <color=#FF6C6C><b>ПРЕРВАН</b></color>\r\n" +
            "</size>\r\n\r\n" +
            "<size=14><color=#9AA0A6>\r\nМатериал утерян.\r\n</color></size>";

        private void OnEnable()
        {
            if (_restartButton != null)
            {
                _restartButton.onClick.AddListener(OnRestartClicked);
            }
        }

        private void OnDisable()
        {
            if (_restartButton != null)
            {
                _restartButton.onClick.RemoveListener(OnRestartClicked);
            }
        }

        /// <summary>
        /// The text is set before the root is activated, so the panel appears with its final
        /// content.
        /// </summary>
        public void ShowWin()
        {
            if (_title != null)
            {
                _title.text = WinTitleText;
            }
            if (_subtitle != null)
            {
                _subtitle.text = WinSubtitleText;
            }
            ShowRoot();
        }

        public void ShowLose()
        {
            if (_title != null)
            {
                _title.text = LoseTitleText;
            }
            if (_subtitle != null)
            {
                _subtitle.text = LoseSubtitleText;
            }
            ShowRoot();
        }

        public void Hide()
        {
            if (_root != null)
            {
                _root.SetActive(false);
            }
        }

        private void ShowRoot()
        {
            if (_root != null)
            {
                _root.SetActive(true);
            }
        }

        private void OnRestartClicked()
        {
            RestartRequested?.Invoke();
        }
    }
}
