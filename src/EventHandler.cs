/// <summary>
/// Parameterless, returnless callback type for the pages' exit and back events.
/// </summary>
public delegate void EventHandler();
