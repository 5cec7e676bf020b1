using System;

/// <summary>
/// A value whose listeners are told the new value each time it is set.
/// </summary>
public class ObservableValue<T>
{
    private T value;
    private Action<T> listeners;

    public T Value
    {
        get { return value; }
        set
        {
            this.value = value;
            if (listeners != null)
                listeners(value);
        }
    }

    public void AddListener(Action<T> listener)
    {
        listeners += listener;
    }

    public void RemoveListener(Action<T> listener)
    {
        listeners -= listener;
    }
}
