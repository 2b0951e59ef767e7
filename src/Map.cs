/*
 * Builds the map UI as one cell per sector, ordered by sector id. It reuses cells that already
 * exist and creates more from the prefab when too few exist. It rebuilds when enabled and whenever
 * the game controller reports a location change. The cell for the sector the player stands in is
 * marked as current.
 */
using System;
using System.Collections.Generic;
using MessageSystem;
using Model;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Map : MessagingBehaviour
{
    public RectTransform Panel;
    public UI.MapCell CellPrefab;
    public List<UI.MapCell> cells;
    public bool isMiniMap;

    public override void OnEnable()
    {
        base.OnEnable();
        Setup();
    }

    [Subscribe]
    public void OnGameEvent(Controller.Game.Event e)
    {
        switch (e)
        {
            case Controller.Game.Event.LocationChanged:
                Setup();
                break;
            default:
                // Any game event other than LocationChanged throws, so a new event kind needs its
                // own case here.
                throw new ArgumentOutOfRangeException("e", e, null);
        }
    }

    public void Setup()
    {
        // Nothing is built before the game model leaves its Init state.
        if (Panel == null || CellPrefab == null || Game.instance == null || Game.instance.State == Game.GameState.Init)
        {
            return;
        }

        var sectors = Controller.Game.Instance.GameModel.Map.Sectors.OrderBy(s => s.id).ToList();

        while (cells.Count < sectors.Count)
        {
            var cell = Instantiate(CellPrefab, Panel);
            cells.Add(cell);
        }

        for (var i = 0; i < cells.Count; i++)
        {
            var cell = cells[i];
            var el = cell.GetComponent<LayoutElement>();
            // Layout priority follows the sorted index; for example, the third sector's cell gets
            // priority 2.
            el.layoutPriority = i;
            cell.Setup(sectors[i], Controller.Game.Instance.Player().sector == sectors[i].id, isMiniMap);
        }
    }
}
