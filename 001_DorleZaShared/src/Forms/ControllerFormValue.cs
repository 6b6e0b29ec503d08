/*
 * Pairs a name with a Parameters value and treats two of them as equal when both parts match,
 * which object.Equals, and so IEntityForm's default ValueEquals, picks up.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Forms;

public class ControllerFormValue
{
    public readonly string Name;
    public readonly Parameters Parameters;

    public ControllerFormValue(string name, Parameters parameters)
    {
        Name = name;
        Parameters = parameters;
    }

    public override bool Equals(object? obj)
    {
        return obj is ControllerFormValue val && Name == val.Name && EqualityComparer<Parameters>.Default.Equals(Parameters, val.Parameters);
    }
}
