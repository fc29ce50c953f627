/*
 * Adds six crosshair and interface controls to the stock video options screen and keeps them in
 * step with GarlaRen.VideoOptions. Opening the screen copies the stored values into the controls.
 * Any change to a combo box or the color picker enables the inherited Apply button and sets the
 * Reload flag. Apply writes every control back and saves, while Back turns a pending Reload into
 * GarlaRen.ReloadUI. The Apply and Back buttons are the base class fields btnApply and btnBack,
 * read by name through Harmony's AccessTools.
 */
using HarmonyLib;

    /// <summary>
    /// Extends the stock video options screen with crosshair and interface toggles stored in
    /// GarlaRen.VideoOptions.
    /// </summary>
    public class XUiC_ZALRELINOptionsVideo : XUiC_OptionsVideo
    {
        public XUiC_ComboBoxBool comboShowCrosshair;
        public XUiC_ColorPicker colorPickerCrosshairColor;
        public XUiC_ComboBoxBool comboShowActivationText;
        public XUiC_ComboBoxBool comboShowOnScreenSprites;
        public XUiC_ComboBoxBool comboShowZombieHealthBar;
        public XUiC_ComboBoxBool comboShowXPPopUp;

        public override void Init()
        {
            base.Init();

            // Each id must match a child in the window layout; the controls are resolved once here
            // and reused by LoadOptions and the Apply handler.
            this.comboShowCrosshair = base.GetChildById("ShowCrosshair").GetChildByType<XUiC_ComboBoxBool>();
            this.colorPickerCrosshairColor = base.GetChildById("CrosshairColor").GetChildByType<XUiC_ColorPicker>();
            this.comboShowActivationText = base.GetChildById("ShowActivationText").GetChildByType<XUiC_ComboBoxBool>();
            this.comboShowOnScreenSprites = base.GetChildById("ShowOnScreenSprites").GetChildByType<XUiC_ComboBoxBool>();
            this.comboShowZombieHealthBar = base.GetChildById("ShowZombieHealthBar").GetChildByType<XUiC_ComboBoxBool>();
            this.comboShowXPPopUp = base.GetChildById("ShowXPPopUp").GetChildByType<XUiC_ComboBoxBool>();

            this.comboShowCrosshair.OnValueChanged += this.Combo_OnValueChanged;
            this.colorPickerCrosshairColor.OnSelectedColorChanged += this.ColorPicker_OnSelectedColorChanged;
            this.comboShowActivationText.OnValueChanged += this.Combo_OnValueChanged;
            this.comboShowOnScreenSprites.OnValueChanged += this.Combo_OnValueChanged;
            this.comboShowZombieHealthBar.OnValueChanged += this.Combo_OnValueChanged;
            this.comboShowXPPopUp.OnValueChanged += this.Combo_OnValueChanged;

            // Both buttons belong to XUiC_OptionsVideo and are fetched by field name, so these
            // handlers depend on those field names existing in the base class.
            XUiC_SimpleButton applyBtn = AccessTools.Field(typeof(XUiC_OptionsVideo), "btnApply").GetValue(this) as XUiC_SimpleButton;
            applyBtn.OnPressed += this.BtnApply_OnPressed;

            XUiC_SimpleButton backBtn = AccessTools.Field(typeof(XUiC_OptionsVideo), "btnBack").GetValue(this) as XUiC_SimpleButton;
            backBtn.OnPressed += this.BtnBack_OnPressed;
        }

        /// <summary>
        /// Set by any control change, not only by Apply, and cleared only when Back is pressed.
        /// </summary>
        private bool Reload = false;

        private void BtnBack_OnPressed(XUiController _sender, int _mouseButton)
        {            
            // Back requests a UI reload only after an edit; clearing the flag makes a later Back
            // with no edits do nothing.
            if (Reload)
            {
                GarlaRen.ReloadUI = true;
                Reload = false;
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Runs after base.OnOpen so every opening shows the stored values, overwriting edits
            // that were never applied.
            this.LoadOptions();
        }

        private void BtnApply_OnPressed(XUiController _sender, int _mouseButton)
        {
            // Apply does not clear Reload, so pressing Back after Apply still triggers the UI
            // reload.
            GarlaRen.VideoOptions.CrosshairColor = this.colorPickerCrosshairColor.SelectedColor;
            GarlaRen.VideoOptions.ShowCrosshair = this.comboShowCrosshair.Value;
            GarlaRen.VideoOptions.ShowActivationText = this.comboShowActivationText.Value;
            GarlaRen.VideoOptions.ShowOnScreenSprites = this.comboShowOnScreenSprites.Value;
            GarlaRen.VideoOptions.ShowZombieHealthBar = this.comboShowZombieHealthBar.Value;
            GarlaRen.VideoOptions.ShowXPPopUp = this.comboShowXPPopUp.Value;

            GarlaRen.SaveVideoOptions();
        }

        private void ColorPicker_OnSelectedColorChanged(UnityEngine.Color color)
        {
            this.EnableApplyButton();
        }

        private void Combo_OnValueChanged(XUiController _sender, bool _oldValue, bool _newValue)
        {
            EnableApplyButton();
        }

        private void EnableApplyButton()
        {
            // The Apply button is looked up by name again on each change instead of being kept
            // from Init.
            XUiC_SimpleButton applyBtn = AccessTools.Field(typeof(XUiC_OptionsVideo), "btnApply").GetValue(this) as XUiC_SimpleButton;
            applyBtn.Enabled = true;
            Reload = true;
        }

        private void LoadOptions()
        {
            // Mirrors the Apply handler: the same six properties, copied from the stored options
            // into the controls.
            this.colorPickerCrosshairColor.SelectedColor = GarlaRen.VideoOptions.CrosshairColor;
            this.comboShowCrosshair.Value = GarlaRen.VideoOptions.ShowCrosshair;
            this.comboShowActivationText.Value = GarlaRen.VideoOptions.ShowActivationText;
            this.comboShowOnScreenSprites.Value = GarlaRen.VideoOptions.ShowOnScreenSprites;
            this.comboShowZombieHealthBar.Value = GarlaRen.VideoOptions.ShowZombieHealthBar;
            this.comboShowXPPopUp.Value = GarlaRen.VideoOptions.ShowXPPopUp;
        }
    }
