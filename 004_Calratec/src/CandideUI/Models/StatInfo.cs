/*
 * Plain data holder for one displayed stat: its texts, format, required icon id with frame index,
 * and a function reading the value from EntityStats.
 */
using System;
using Shared.Models.Stats;

namespace Calratec.CandideUI.Models;

public class StatInfo
{
    public string Name;
    public string Description;
    public string StringFormat;
    public int IconFrameIndex;
    public required string IconId;

    public Func<EntityStats, float> GetValue;
    public IFormatProvider FormatProvider;
}
