/*
 * Holds what the trading post screen draws: a town list keyed by town id, the selected town with
 * the ids of its trade routes, optional editor data, a create-route toggle and an error flag.
 * TradingPostContext owns one instance and resets it with Clear. The town and selected-town types
 * copy what they need from a ClientTownModel when they are constructed.
 */
using Calratec.GameModels.Models;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Calratec.CandideUI.TradingPost.DisplayStates;

namespace Calratec.CalratecUI.TradingPost.DisplayStates
{
    public class TradingPostDisplayState
    {
        /// <summary>
        /// Only the reference is readonly. The dictionary is emptied and refilled in place, so
        /// anyone holding it sees the updates.
        /// </summary>
        public readonly Dictionary<Guid, TownListDisplayData> TownListDisplayData = new();
        public SelectedTownDisplayData SelectedTownDisplayData;
        /// <summary>
        /// Null means no editor is open; callers read the data through .Value.
        /// </summary>
        public TradeRouteEditingData? EditTradeRouteData;
        public bool ToggledCreatingNewTradeRoute;
        public bool Error = false;

        public void Clear()
        {
            SelectedTownDisplayData = null;
            Error = false;
            TownListDisplayData.Clear();
            EditTradeRouteData = null;
            ToggledCreatingNewTradeRoute = false;
        }
    }

    public struct TownListDisplayData
    {
        public Guid TownId;
        public string TownName;
        public int MaxCitizensForTown;
        public int CurrentCitizens;
        /// <summary>
        /// Null when the town has no trading_post building.
        /// </summary>
        public Guid? TradingPostBuildingId;
        public Rectangle TileBounds;
        public string IconId;

        public TownListDisplayData(ClientTownModel town, int maxCitizenForTown, int currentCitizens, Guid? tradingPostId)
        {
            TownId = town.Model.Id;
            TownName = town.Model.GetLocalizedName();
            MaxCitizensForTown = maxCitizenForTown;
            CurrentCitizens = currentCitizens;
            TradingPostBuildingId = tradingPostId;
            TileBounds = town.Model.TileBounds;
            IconId = town.Model.IconId;
        }
    }

    public class SelectedTownDisplayData
    {
        public Guid TownId;
        public string TownName;
        public Guid TradingPostBuildingId;
        /// <summary>
        /// Ids of active trade routes whose home or destination is this town.
        /// </summary>
        public HashSet<Guid> TownTradeRoutes;

        public SelectedTownDisplayData(ClientTownModel town, Guid tradingPostBuildingId)
        {
            TownId = town.Model.Id;
            TownName = town.Model.GetLocalizedName();
            TradingPostBuildingId = tradingPostBuildingId;
            TownTradeRoutes = new HashSet<Guid>();
        }
    }
}
