/*
 * Snapshots chosen properties of a Unity component and writes them back later. Each property name
 * is paired by index with a getter and a setter. Save reads every property of a source into a
 * name-keyed value map and remembers the source. Load replays the stored values onto the
 * remembered object or onto another one. The default accessors understand a fixed set of transform
 * properties, so any other name needs custom getters and setters passed to the second constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropertySaver<T> where T : Component
{
    public delegate object PropertyGetter(T obj, string propertyName);
    public delegate void PropertySetter(T obj, string propertyName, object value);

    private List<string> properties;
    private List<PropertyGetter> getters;
    private List<PropertySetter> setters;
    private Dictionary<string, object> values = new Dictionary<string, object>();
    private T currentObject;

    /// <summary>
    /// Every property gets the default transform accessors, so only names that
    /// DefaultGetPropertyValue handles carry data.
    /// </summary>
    public PropertySaver(params string[] properties)
    {
        this.properties = new List<string>(properties);

        this.getters = new List<PropertyGetter>(properties.Length);
        this.setters = new List<PropertySetter>(properties.Length);
        for (int i = 0; i < properties.Length; i++)
        {
            getters.Add(GetDefaultGetter(properties[i]));
            setters.Add(GetDefaultSetter(properties[i]));
        }
    }

    /// <summary>
    /// The getter and setter arrays are read at the same indexes as the names, so they must be at
    /// least as long as the property array.
    /// </summary>
    public PropertySaver(string[] properties,PropertyGetter[] getters,PropertySetter[] setters)
    {
        this.properties = new List<string>(properties);

        this.getters = new List<PropertyGetter>(properties.Length);
        this.setters = new List<PropertySetter>(properties.Length);
        for (int i = 0; i < properties.Length; i++)
        {
            this.getters.Add(getters[i]);
            this.setters.Add(setters[i]);
        }
    }

    public static PropertySaver<T> Save(T source, params string[] properties)
    {
        var ret = new PropertySaver<T>(properties);
        ret.Save(source);
        return ret;
    }

    /// <summary>
    /// The name is not used here: every property shares the same accessor, which branches on the
    /// name when it is called.
    /// </summary>
    public static PropertyGetter GetDefaultGetter(string propertyName)
    {
        return DefaultGetPropertyValue;
    }

    public static PropertySetter GetDefaultSetter(string propertyName)
    {
        return DefaultSetPropertyValue;
    }

    public void Save(T source)
    {
        currentObject = source;
        // Values from an earlier snapshot are dropped so that Load only replays this source.
        values.Clear();

        for(int i=0;i<properties.Count;i++)
        {
            var val = getters[i](source, properties[i]);
            values.SetValue(properties[i], val);
        }
    }

    public void Load()
    {
        Load(currentObject);
    }

    public void Load(T destination)
    {
        for (int i=0; i<properties.Count; i++)
        {
            // Properties with no stored value are skipped, so a saver used before any Save or
            // SetValue leaves the destination unchanged.
            if (!values.ContainsKey(properties[i])) continue;
            var value = values[properties[i]];
            setters[i](destination, properties[i], value);
        }
    }

    public U GetValue<U>(string propertyName)
    {
        // Throws if the name was never stored. The cast also fails if U differs from the boxed
        // type, for example asking for a Quaternion from "position".
        return (U)values[propertyName];
    }

    public void SetValue<U>(string propertyName, U value)
    {
        // Only names the saver was built with are accepted; any other name is ignored.
        if (!properties.Contains(propertyName)) return;
        values.SetValue(propertyName, value);
    }

    private static object DefaultGetPropertyValue(T obj, string propertyName)
    {
        if (propertyName == "position")
            return obj.transform.position;
        if (propertyName == "localPosition")
            return obj.transform.localPosition;
        if (propertyName == "parent")
            return obj.transform.parent;
        if (propertyName == "localScale")
            return obj.transform.localScale;
        if (propertyName == "localRotation")
            return obj.transform.localRotation;
        if (propertyName == "rotation")
            return obj.transform.rotation;
        if (propertyName == "eulerAngles")
            return obj.transform.eulerAngles;
        if (propertyName == "localEulerAngles")
            return obj.transform.localEulerAngles;
        // Unknown names yield null, and Save still stores that null under the name.
        return null;
    }

    private static void DefaultSetPropertyValue(T obj, string propertyName,object value)
    {
        if (propertyName == "position")
            obj.transform.position = (Vector3)value;
        if (propertyName == "localPosition")
            obj.transform.localPosition = (Vector3)value;
        if (propertyName == "parent")
            obj.transform.parent = (Transform)value;
        if (propertyName == "localScale")
            obj.transform.localScale = (Vector3)value;
        if (propertyName == "localRotation")
            obj.transform.localRotation = (Quaternion)value;
        if (propertyName == "rotation")
            obj.transform.rotation = (Quaternion)value;
        if (propertyName == "eulerAngles")
            obj.transform.eulerAngles = (Vector3)value;
        if (propertyName == "localEulerAngles")
            obj.transform.localEulerAngles = (Vector3)value;
    }
}
