/*
 * Drives a screen with a main panel, a settings panel and a credits panel, each shown or hidden
 * through panel animators, plus toggles bound to saved game data. Start copies the saved values
 * into the toggles before attaching listeners, so that initial assignment does not fire the
 * handlers. Each open and close step reassigns Main.BackButtonHandler. Credits or settings return
 * to the main panel, the main panel closes the screen, and after closing, back raises a quit
 * prompt.
 */
using Data;
using Helpers;
using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    class SettingsScreen : MenuBase
    {
        [SerializeField] PanelAnimator mainPanel;
        [SerializeField] PanelAnimatorMovement creditsPanel;
        [SerializeField] PanelAnimatorMovement settingsPanel;

        [SerializeField] Text currentLanguangeText;
        [SerializeField] Image currentLanguangeImage;

        [SerializeField] Toggle sfxToggle;
        [SerializeField] Toggle bgmToggle;
        [SerializeField] Toggle graphicToggle;
        [SerializeField] Toggle recordVideoToggle;
        [SerializeField] Toggle recordQualityToggle;

        [SerializeField] GameObject quitPromptObject;
        [SerializeField] Text versionNumberText;

        /// <summary>
        /// Set by InitSettingsOnly and cleared by init. SettingsClose reads it to decide whether
        /// closing ends the whole screen.
        /// </summary>
        private bool settingsOnly;
        /// <summary>
        /// Counts taps on a hidden control; init resets it to zero.
        /// </summary>
        private int pressNum;

        void Start()
        {
            // The sound toggles show on when the stored mute flag is false, and their handlers
            // invert the value again when saving.
            sfxToggle.isOn = !GameData.sfxMute;
            bgmToggle.isOn = !GameData.bgmMute;
            graphicToggle.isOn = GameData.bestGraphics;
            recordVideoToggle.isOn = GameData.shareGameplayVideo;
            recordQualityToggle.isOn = GameData.shareVideoHiQuality;

            sfxToggle.onValueChanged.AddListener(UpdateSfxState);
            bgmToggle.onValueChanged.AddListener(UpdateBgmState);
            graphicToggle.onValueChanged.AddListener(UpdateGraphicState);
            recordVideoToggle.onValueChanged.AddListener(UpdateRecordVideoState);
            recordQualityToggle.onValueChanged.AddListener(UpdateVideoQualityState);

            versionNumberText.text = string.Format("Game Version: {0}", Application.version);
        }

        public override void init()
        {
            settingsOnly = false;
            quitPromptObject.SetActive(false);

            // The subpanels start hidden so that only the main panel animates in.
            settingsPanel.gameObject.SetActive(false);
            creditsPanel.gameObject.SetActive(false);

            mainPanel.init();
            Main.BackButtonHandler = Close;

            pressNum = 0;

            base.init();
        }

        /// <summary>
        /// Opens only the settings panel. SettingsClose, also on back, then hides the whole screen
        /// instead of returning to the main panel.
        /// </summary>
        public void InitSettingsOnly()
        {
            // Unlike init, this shows the screen before the panel states are set and leaves the
            // tap count as it was.
            base.init();

            settingsOnly = true;
            
            quitPromptObject.SetActive(false);
            creditsPanel.gameObject.SetActive(false);
            mainPanel.gameObject.SetActive(false);

            settingsPanel.init();
            Main.BackButtonHandler = SettingsClose;
        }

        private void UpdateBgmState(bool isOn)
        {
            AudioManager.instance.Setbgm(!isOn);
        }

        private void UpdateSfxState(bool isOn)
        {
            AudioManager.instance.SetSfx(!isOn);
        }

        private void UpdateGraphicState(bool isOn)
        {
            GameData.bestGraphics = isOn;

            Utility.UpdateQualitySetting();
        }

        public void Close()
        {
            // After the screen closes, back opens the quit prompt instead of reopening a panel.
            Main.BackButtonHandler = QuitPrompt;

            mainPanel.hide();
            UIManager.HidePanels(animUI);
        }

        public void LanguangeUpdated()
        {
            currentLanguangeText.font = LanguangeManager.currentFont();
            currentLanguangeText.text = LanguangeManager.ActiveLanguange.languange;
            currentLanguangeImage.sprite = LanguangeManager.ActiveLanguange.languangeIcon;
        }

        public void toggleLanguange()
        {
            LanguangeManager.instance.ToggleLanguange();
        }

        public void ContactUs()
        {
            Application.OpenURL("mailto:support@studio.example");
        }

        public void TermsAndConditions()
        {
            Application.OpenURL("https://www.studio.example/tos.php");
        }

        public void PrivacyPolicy()
        {
            Application.OpenURL("https://www.studio.example/privacy.php");
        }

        public void UnlockSecretChar()
        {
            pressNum++;
        }

        private void UpdateVideoQualityState(bool isOn)
        {
            GameData.shareVideoHiQuality = isOn;
            // Turning high quality off marks the device as low-memory for the video recording
            // library.
            Everyplay.SetLowMemoryDevice(!isOn);
        }

        private void UpdateRecordVideoState(bool isOn)
        {
            GameData.shareGameplayVideo = isOn;
        }

        #region Credits Function
        public void CreditInit()
        {
            creditsPanel.init();

            Main.BackButtonHandler = CreditClose;
        }

        public void SettingsInit()
        {
            settingsPanel.init();

            Main.BackButtonHandler = SettingsClose;
        }

        public void SettingsClose()
        {
            settingsPanel.hide();

            if (settingsOnly)
            {
                Main.BackButtonHandler = QuitPrompt;
                UIManager.HidePanels(animUI);
            }
            else
                Main.BackButtonHandler = Close;
        }

        public void CreditClose()
        {
            Main.BackButtonHandler = Close;

            // The unlock fires only at exactly ten taps. An eleventh tap before closing the
            // credits skips it until init resets the count.
            if (pressNum == 10)
            {
                Main.instance.UnlockSecretChar();
            }

            creditsPanel.hide();
        }
        #endregion

        #region Quit Game Functions

        public void QuitPrompt()
        {
            Main.BackButtonHandler = QuitPromptCancel;
            quitPromptObject.SetActive(true);
        }

        public void QuitPromptCancel()
        {
            Main.BackButtonHandler = QuitPrompt;
            quitPromptObject.SetActive(false);
        }

        public void QuitPromptConfirm()
        {
            Application.Quit();
        }
        
        #endregion
    }
}
