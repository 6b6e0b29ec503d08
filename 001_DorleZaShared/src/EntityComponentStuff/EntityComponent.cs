/*
 * Holds a named set of editable fields, each pairing a last stored value with a form object that
 * edits it. Values move between form and stored Value in two directions: StoreValue copies the
 * form's value into Value, and SetValue writes a value into the form and then stores it back.
 * SetDefaultValues only resets the forms, so StoreValues must follow if the defaults should be
 * kept. Copy builds a new field map with fresh field objects, but each copied field still points
 * at the same form instance.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.EntityComponentStuff;

using EntityFields = Dictionary<string, EntityComponentField>;

public class EntityComponent
{
    public Guid Guid;
    public string Name { get; set; }
    public bool IsActive { get; set; } = true;
    public EntityFields Fields { get; set; } = new();
    public bool Default;
    public bool SkipApplyingWhenSaving;

    public EntityComponent(string name)
    {
        Name = name;
        Guid = Guid.NewGuid();
    }

    public EntityComponent Copy()
    {
        var entity = new EntityComponent(Name)
        {
            Guid = Guid,
            IsActive = IsActive,
        };
        var fields = new EntityFields();
        foreach (var (name, field) in Fields)
        {
            fields.Add(name, field.Copy());
        }

        entity.Fields = fields;
        return entity;
    }

    public void SetDefaultValues()
    {
        foreach (var parameter in Fields.Values)
        {
            parameter.SetDefaultValue();
        }
    }

    public void StoreValues()
    {
        foreach (var parameter in Fields.Values)
        {
            parameter.StoreValue();
        }
    }

    public void SetValues(Dictionary<string, object?> values)
    {
        foreach (var (name, value) in values)
        {
            // Names with no matching field are ignored, so extra keys in the dictionary do
            // nothing.
            if (Fields.TryGetValue(name, out var field))
                field.SetValue(value!);
        }
    }

    public void LoadValues()
    {
        foreach (var field in Fields.Values)
        {
            // Pushes each stored Value back into its form; SetValue then reads it from the form
            // into Value again.
            field.SetValue(field.Value!);
        }
    }

    public bool Equals(EntityComponent entityComponent)
    {
        if (Name != entityComponent.Name) return false;
        if (IsActive != entityComponent.IsActive) return false;
        // Both key sets are checked in turn, so a field present on only one side makes the
        // components unequal; Guid is not compared.
        foreach (var (name, field) in Fields)
        {
            if (!entityComponent.Fields.TryGetValue(name, out var otherField)) return false;
            if (!field.Equals(otherField)) return false;
        }

        foreach (var (name, field) in entityComponent.Fields)
        {
            if (!Fields.TryGetValue(name, out var otherField)) return false;
            if (!field.Equals(otherField)) return false;
        }

        return true;
    }
}

public class EntityComponentField
{
    /// <summary>
    /// Changes only through StoreValue, which reads from Form, or through Read from a binary
    /// stream.
    /// </summary>
    public object? Value { get; private set; }
    public string Name { get; }
    public IEntityForm Form { get; }

    public EntityComponentField(string name, IEntityForm element)
    {
        Name = name;
        Form = element;
    }

    internal EntityComponentField Copy()
    {
        // The copy shares this Form, so SetValue writes the value into that same form and reads it
        // back as the copy's Value.
        var field = new EntityComponentField(Name, Form);
        field.SetValue(Value!);
        return field;
    }

    public void StoreValue()
    {
        this.Value = Form.GetValue();
    }

    public void SetDefaultValue()
    {
        Form.SetDefault();
        //Don't store it
    }

    public void SetAndStoreDefaultValue()
    {
        Form.SetDefault();
        StoreValue();
    }

    public void SetValue(object val)
    {
        Form.SetValue(val);
        StoreValue();
    }

    public void Read(ExtendedBinaryReader reader)
    {
        // Sets Value straight from the stream without touching the form; LoadValues later moves it
        // into the form.
        Value = Form.Read(reader)!;
    }

    public void Write(ExtendedBinaryWriter writer)
    {
        Form.Write(writer, Value!);
    }

    public bool Equals(EntityComponentField other)
    {
        if (Name != other.Name) return false;
        // Value comparison is left to the form, whose default ValueEquals uses object.Equals.
        if (!Form.ValueEquals(Value!, other.Value!)) return false;
        return true;
    }
}
