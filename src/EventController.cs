using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Event controller.
/// </summary>
public class EventController : MonoBehaviour
{
    /// <summary>
    /// The on click.
    /// </summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        EventDelegate.Execute(onClick);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
