/*
 * Shows one job as a small icon next to the citizen's level in that job, inside a holder. The
 * holder's tooltip states the level and the job's name for the given gender. Job data is looked up
 * once by id from the job database.
 */
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using ObteRa.Models.Citizen;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Text;

namespace Calratec.CandideUI.Components.Displays;

public class CitizenJobSkillDisplay : CandideHolderBase
{
    public readonly CandideIcon CandideIcon;
    public readonly CandideTextLabel Label;

    public CitizenJobSkillDisplay(string jobId, JobProgress jobProgress, bool isMale)
    {
        JobData jobData = JobDataBase.GetJobOrMissing(jobId);

        Padding = new CandideThickness(2, 2, 6, 2);
        // With a fixed width of 37, the level label gets whatever the auto column of the
        // 0.75-scaled icon leaves, and centres its text there.
        Width = 37;
        
        CandideIcon = new CandideIcon(IconFlag.VerySmall)
        {
            GridColumn = 0,
            Scale = new Vector2(0.75f),
            Icon = jobData.Icon
        };

        Label = new CandideTextLabel()
        {
            Margin = new(0, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            TextAlign = TextHorizontalAlignment.Center,
            GridColumn = 1,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Text = jobProgress.Level.ToString()
        };

        CandideGrid grid = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ColumnsProportions =
            {
                Proportion.Auto, Proportion.Fill
            }
        };

        grid.AddChild(CandideIcon);
        grid.AddChild(Label);
        
        // The label text is fixed at construction, but the tooltip reads jobProgress.Level each
        // time its content is built.
        GetTooltipContent = () =>
        {
            return new CandideTextLabel[]
            {
                new CandideTextLabel() { Text = StringDefinitions.GetFormatString("Citizens_JobLevel", jobProgress.Level.ToString(), jobData.GetName(isMale)) },
            };
        };
        
        SetChild(grid);
    }
}
