/*
 * Maps a setting's internal name to the preview sprite stored on the SettingController singleton.
 * The settings panel calls it when a row is selected and shows the image area only when the result
 * is not null.
 */
using HarmonyLib;
using System;
using UnityEngine;
using VisualPause;
using VisualPauseUnity;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace VisualPause
{
    public static class VisualImage
    {
        /// <summary>
        /// Names match case-sensitively, so any name without a case, such as "antiAliasing", falls
        /// through and yields null.
        /// </summary>
        public static Sprite GetImage(string settingName)
        {
            // SettingController.Instance is read on each call, and every listed case reads one
            // field from it.
            var settingController = SettingController.Instance;
            // Stays null when no case matches, and callers treat that null as "no preview".
            Sprite imageSprite = null;

            switch (settingName)
            {
                case "visualEffects":
                    imageSprite = settingController.visualEffectsSprite;
                    break;
                case "visualQuality":
                    imageSprite = settingController.visualQualitySprite;
                    break;
                case "showXAccuracy":
                    imageSprite = settingController.showXAccuracySprite;
                    break;
                case "language":
                    imageSprite = settingController.languageSprite;
                    break;
                case "vsync":
                    imageSprite = settingController.vsyncSprite;
                    break;
                case "multitapTileBehavior":
                    imageSprite = settingController.multitapTileBehaviorSprite;
                    break;
                case "hitErrorMeterShape":
                    imageSprite = settingController.hitErrorMeterShapeSprite;
                    break;
                case "hitErrorMeterSize":
                    imageSprite = settingController.hitErrorMeterSizeSprite;
                    break;
                case "showDetailedResults":
                    imageSprite = settingController.showDetailedResultsSprite;
                    break;
                case "hitMarginLimit":
                    imageSprite = settingController.hitMarginLimitSprite;
                    break;
                case "freeroamInvuln":
                    imageSprite = settingController.freeroamInvulnSprite;
                    break;
            }

            // Returns the sprite field as stored, so a listed name can still give null if that
            // field holds no sprite.
            return imageSprite;
        }
    }
}
