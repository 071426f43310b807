/*
 * Base for the per-command configs: each declares the cell component type it drives, can lazily
 * describe its accepted arguments, and can initialise a cell from parsed arguments. The generic
 * subclass checks the cell against its declared type and then hands it to a typed hook.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.ReactionCells;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing
{
  public abstract class ReactionCellConfig
  {
    private MapTapArgumentConfigSet _argumentConfigSet;

    /// <summary>
    /// The set is built on first access and cached. When BuildArgumentConfigSet returns null, as
    /// the base does, nothing is cached and it is called again on every access.
    /// </summary>
    public MapTapArgumentConfigSet ArgumentConfigSet
    {
      get
      {
        if (_argumentConfigSet == null)
          _argumentConfigSet = BuildArgumentConfigSet();
        return _argumentConfigSet;
      }
    }

    protected virtual MapTapArgumentConfigSet BuildArgumentConfigSet()
    {
      return null;
    }

    public abstract Type CellType { get; }

    /// <summary>
    /// Subclasses return true to flag this; the base answers false.
    /// </summary>
    public virtual bool SkipChildParsing
    {
      get { return false; }
    }

    public virtual bool InitCell(ReactionCell cell, MapTapArgumentSet args)
    {
      return true;
    }
  }

  public abstract class ReactionCellConfig<T> : ReactionCellConfig where T : ReactionCell
  {
    public override Type CellType
    {
      get { return typeof(T); }
    }

    /// <summary>
    /// A cell of the wrong type is logged and makes initialisation fail, without calling
    /// InitCellTyped.
    /// </summary>
    public override bool InitCell(ReactionCell cell, MapTapArgumentSet args)
    {
      var typedCell = cell as T;
      if (typedCell == null)
      {
        WoFDebug.LogError("couldn't convert tap cell to type: " + typeof(T), cell);
        return false;
      }

      return InitCellTyped(typedCell, args);
    }

    protected virtual bool InitCellTyped(T cell, MapTapArgumentSet args)
    {
      return true;
    }
  }
}
