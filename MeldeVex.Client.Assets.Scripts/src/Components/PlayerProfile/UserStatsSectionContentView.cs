/*
 * The stats profile section view: it creates one entry cell per stat group and keeps each cell in
 * a map keyed by group title, so later updates can replace its data in place. StatGroupData
 * bundles a titled list of StatData, and each StatData carries a title, either an icon sprite name
 * or a texture, and a display value. ClearContent empties the map together with the foldout
 * children, so the same titles can be added again.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile.ProfileSections;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public class UserStatsSectionContentView : ProfileSectionContentViewBase
  {
    [SerializeField]
    private UserStatsSectionEntryCell _entryCellPrefab;

    public UserStatsSectionContentView()
    {
    }

    private Dictionary<string, UserStatsSectionEntryCell> StatsCells { get; set; }

    protected override void OnAwake()
    {
      // Depths are set in OnAwake, and the map is created there, before any entry can be added.
      BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.UserStatsViewDepth;
      BasePanelDepth = UISettings.BaseDepths.PlayerProfileDepths.UserStatsPanelDepth;
      StatsCells = new Dictionary<string, UserStatsSectionEntryCell>();
    }

    internal void AddStatsEntry(StatGroupData data)
    {
      // Without a prefab, entries are skipped silently.
      if (_entryCellPrefab == null)
      {
        return;
      }

      // The cell is created under the UI root and then moved into the foldout by AddContent.
      var cell = _entryCellPrefab.InstantiateWithParent(Singleton<UIService>.Instance.UIRootTransform, true);
      cell.Data = data;
      // Dictionary.Add throws for a duplicate key, so group titles must be unique within a section
      // until it is cleared.
      StatsCells.Add(data.Title, cell);
      AddContent(cell.gameObject);
    }

    internal void UpdateStat(StatGroupData newData)
    {
      UserStatsSectionEntryCell cell;
      // Updates match by title; an unknown title only logs an error.
      if (StatsCells.TryGetValue(newData.Title, out cell))
      {
        cell.Data = newData;
      }
      else
      {
        WoFDebug.LogError("Stats which you're trying to update is not found");
      }
    }

    internal override void ClearContent()
    {
      // The map is cleared together with the children, so the same titles can be added again
      // later.
      StatsCells.Clear();
      base.ClearContent();
    }

    public override View.HardwareBackButtonSupport HardwareBackButtonResponse
    {
      get { return View.HardwareBackButtonSupport.Ignore; }
    }

    public class StatGroupData
    {
      public StatGroupData(string title, IEnumerable<StatData> data)
      {
        Title = title;
        Data = data;
      }

      public string Title { get; private set; }
      public IEnumerable<StatData> Data { get; private set; }
    }

    /// <summary>
    /// Each constructor sets exactly one of Texture and IconSpriteName and leaves the other null.
    /// </summary>
    public class StatData
    {
      public StatData(string title, string iconSpriteName, string value)
      {
        Title = title;
        Texture = null;
        IconSpriteName = iconSpriteName;
        Value = value;
      }

      public StatData(string title, Texture texture, string value)
      {
        Title = title;
        Texture = texture;
        IconSpriteName = null;
        Value = value;
      }

      /// <summary>
      /// A zero value becomes a null string, while 42 becomes "42"; 0.00m also compares equal to 0,
      /// so it becomes null too.
      /// </summary>
      public StatData(string title, string iconSpriteName, decimal value)
        : this(title, iconSpriteName, value == 0 ? null : value.ToString()) {}

      public StatData(string title, Texture texture, decimal value)
        : this(title, texture, value == 0 ? null : value.ToString()) {}

      public string Title { get; private set; }
      public Texture Texture { get; private set; }
      public string IconSpriteName { get; private set; }
      public string Value { get; private set; }
    }
  }
}
