/*
 * The look of the levels: one colour set per level in turn (fog, ground gradient, road textures,
 * tree and grass colours), the shared materials they are applied to, gauge and car light colours,
 * the signal and truck models, and optional fonts per language.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class Environment : ScriptableObject
    {
        public ColorSchema colorSchema;

        public Material GroundColorMat;
        public Material GroundColorMat2;
        public Material PlayerRoadMat;
        public Material SideRoadMat;
        public Material AdditionalLineMat;
        public Material DeepGroundMat;
        public Material TreeMat;
        public Material GrassMat;

        public Color LevelGaugeColor;
        public Color LevelGaugeTextColor;
        public Color ObstacleHeadLightColor;
        public Color ObstacleBackLightColor;

        public GameObject TrafficSignalModel;
        public GameObject TruckModel;

        public List<LanguageFont> fontList = new List<LanguageFont>();

        public int ColorCount
        {
            get { return colorSchema.colorList.Count; }
        }

        public bool HasFont
        {
            get { return 0 < fontList.Count; }
        }

        /// <summary>
        /// The font set for the language, or null when it has none.
        /// </summary>
        public Font GetFont(SystemLanguage language)
        {
            var languageFont = fontList.Find(item => item.language == language);
            return languageFont == null ? null : languageFont.font;
        }

        [System.Serializable]
        public class ColorSchema
        {
            public List<LevelColor> colorList = new List<LevelColor>();
        }

        [System.Serializable]
        public class LevelColor
        {
            public Color FogColor;
            /// <summary>
            /// Its first two colour keys tint the two ground materials.
            /// </summary>
            public Gradient Background;
            public Texture myRoadTexture;
            public Texture roadTexture;
            public Texture dotRoadTexture;
            public Color TreeColor;
            public Color GrassColor;
        }

        [System.Serializable]
        public class LanguageFont
        {
            public SystemLanguage language;
            public Font font;
        }
    }
}
