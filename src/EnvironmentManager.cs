/*
 * Singleton that loads the Environment asset from Resources and derives the level's ground, road,
 * tree and grass materials from its colour schema. Every colour and texture property picks the
 * schema entry by the current level modulo the entry count, so levels cycle through the schema.
 * Refresh builds fresh material copies exposed through the public properties, while Init writes
 * the same values into the asset's shared materials. Awake calls Refresh once; since the
 * properties read LevelManager's current level, Refresh or Init has to run again after a level
 * change for the materials to follow.
 */
using System;
using DG.Tweening;
using Dralavel;
using UnityEngine;
using UnityEngine.Assertions;

public class EnvironmentManager : SingletonMonoBehaviour<EnvironmentManager>
{
    protected override void Awake()
    {
        base.Awake();

        // Places this singleton under the game structure's manager node.
        SetParent(GameStructure.Type.Manager);

        // The asset is loaded from the fixed Resources path only when none is set yet.
        if (this.myEnvironment == null)
        {
            this.myEnvironment = (Dralavel.Environment)Resources.Load("traffic-run/Environment");
        }

        Refresh();
    }

    public Dralavel.Environment myEnvironment { get; private set; }

    public Color CurrentColor
    {
        get
        {
            // E.g. with 4 colour entries, level 9 uses entry 9 % 4 = 1 and level 12 wraps to entry
            // 0; a ColorCount of 0 makes the modulo throw DivideByZeroException.
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].FogColor;
        }
    }

    /// <summary>
    /// This background gradient feeds the two ground materials from its first two colour keys, so
    /// it needs at least two keys.
    /// </summary>
    private Gradient CurrentFloorColor
    {
        get
        {
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].Background;
        }
    }

    private Texture MyRoadTexture
    {
        get
        {
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].myRoadTexture;
        }
    }

    private Texture RoadTexture
    {
        get
        {
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].roadTexture;
        }
    }

    private Texture DotRoadTexture
    {
        get
        {
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].dotRoadTexture;
        }
    }

    private Color TreeColor
    {
        get
        {
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].TreeColor;
        }
    }
    private Color GrassColor
    {
        get
        {
            var index = LevelManager.Instance.CurrentLevel % myEnvironment.ColorCount;
            return this.myEnvironment.colorSchema.colorList[index].GrassColor;
        }
    }

    /// <summary>
    /// Material instances created by Refresh; each call replaces them with new copies.
    /// </summary>
    public Material GroundColorMat { get; private set; }
    public Material GroundColorMat2 { get; private set; }
    public Material PlayerRoadMat { get; private set; }
    public Material SideRoadMat { get; private set; }
    public Material AdditionalLineMat { get; private set; }
    public Material DeepGroundMat { get; private set; }
    public Material TreeMat { get; private set; }
    public Material GrassMat { get; private set; }

    /// <summary>
    /// Copies every template material from the asset and overrides its colour or main texture with
    /// the current level's schema values, leaving the asset's own materials untouched.
    /// </summary>
    public void Refresh()
    {
        var grad = this.CurrentFloorColor;

        this.GroundColorMat = new Material(myEnvironment.GroundColorMat);
        GroundColorMat.SetColor("_Color", grad.colorKeys[0].color);

        this.GroundColorMat2 = new Material(myEnvironment.GroundColorMat2);
        GroundColorMat2.SetColor("_Color", grad.colorKeys[1].color);

        this.PlayerRoadMat = new Material(myEnvironment.PlayerRoadMat);
        PlayerRoadMat.SetTexture("_MainTex", this.MyRoadTexture);

        this.SideRoadMat = new Material(myEnvironment.SideRoadMat);
        SideRoadMat.SetTexture("_MainTex", this.RoadTexture);

        this.AdditionalLineMat = new Material(myEnvironment.AdditionalLineMat);
        AdditionalLineMat.SetTexture("_MainTex", this.DotRoadTexture);

        this.DeepGroundMat = new Material(myEnvironment.DeepGroundMat);
        // Deep ground is the second background key darkened by 0.1 per channel, e.g. (0.6, 0.7,
        // 0.8) gives (0.5, 0.6, 0.7), alpha unchanged.
        this.DeepGroundMat.SetColor("_Color", this.CurrentFloorColor.colorKeys[1].color - new Color(0.1f, 0.1f, 0.1f, 0f));

        this.TreeMat = new Material(myEnvironment.TreeMat);
        TreeMat.SetColor("_Color", this.TreeColor);

        this.GrassMat = new Material(myEnvironment.GrassMat);
        GrassMat.SetColor("_Color", this.GrassColor);
    }

    /// <summary>
    /// Writes the current level's values straight into the asset's shared materials, so every
    /// renderer using them changes; tree and grass materials are not touched here.
    /// </summary>
    public void Init()
    {
        var grad = this.CurrentFloorColor;

        this.myEnvironment.GroundColorMat.SetColor("_Color", grad.colorKeys[0].color);
        this.myEnvironment.GroundColorMat2.SetColor("_Color", grad.colorKeys[1].color);

        this.myEnvironment.PlayerRoadMat.SetTexture("_MainTex", this.MyRoadTexture);
        this.myEnvironment.SideRoadMat.SetTexture("_MainTex", this.RoadTexture);

        this.myEnvironment.AdditionalLineMat.SetTexture("_MainTex", this.DotRoadTexture);
        this.myEnvironment.DeepGroundMat.SetColor("_Color", this.CurrentFloorColor.colorKeys[1].color - new Color(0.1f, 0.1f, 0.1f, 0f));
    }
}
