using UnityEngine;

// function type of delegate (delegate to implement 'event' concept) 
public delegate void EventHandler();
