/*
 * Event argument classes that carry changes in active jobs, their work orders, finished orders and
 * job recipes to listeners. Each is a plain holder filled once by its constructor, and none of
 * them is raised or read in this code.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Jobs;
using Calratec.Multiplayer;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Jobs;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Town;

namespace Calratec.GameModels.Controllers
{
public class GameStateActiveJobsChangedArgs
{
  public Guid JobId;
  /// <summary>
  /// Nullable, so a listener can be handed a job id with no job object and must check before using
  /// it.
  /// </summary>
  public Job? Job;

  public GameStateActiveJobsChangedArgs(Guid jobId, Job? job)
  {
    JobId = jobId;
    Job = job;
  }
}

public class GameStateActiveJobsWorkOrdersChangedArgs
{
  public Guid JobId;
  /// <summary>
  /// The list is kept by reference, so a later change to the caller's list shows through these
  /// args.
  /// </summary>
  public List<WorkOrder> WorkOrders;

  public GameStateActiveJobsWorkOrdersChangedArgs(Guid jobId, List<WorkOrder> workOrders)
  {
    JobId = jobId;
    WorkOrders = workOrders;
  }
}

public class GameStateActiveJobFinishedOrderArgs
{
  public Guid JobId;
  public string RecipeId;

  public GameStateActiveJobFinishedOrderArgs(Guid jobId, string recipeId)
  {
    JobId = jobId;
    RecipeId = recipeId;
  }
}

public class GameStateJobRecipesChangedArgs
{
  /// <summary>
  /// Both collections are read-only views kept by reference; the constructor takes recipes first
  /// and shops second, the reverse of the field order.
  /// </summary>
  public readonly IReadOnlyCollection<string> Shops;
  public readonly IReadOnlyCollection<WorkRecipeModel> JobRecipes;

  public GameStateJobRecipesChangedArgs(IReadOnlyCollection<WorkRecipeModel> jobRecipes,
    IReadOnlyCollection<string> shops)
  {
    Shops = shops;
    JobRecipes = jobRecipes;
  }
}
}
