/// <summary>
/// The game's events.
/// </summary>
public class MessageImp
{
    /// <summary>
    /// A fighter died; the payload is the fighter.
    /// </summary>
    public class DIE_MAN : EventBaseArg<Man> { }

    public class UNLOCK_ALL_CHARACTER : EventBase { }

    public class COIN_UPDATED : EventBase { }

    public class GAME_RELIVE : EventBase { }
}
