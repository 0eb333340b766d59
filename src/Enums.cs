/// <summary>
/// NONE comes first, so an unset field (default 0) reads as NONE.
/// </summary>
public enum GAME_STATE_TYPE
{
    NONE,
    IntroState,
    LobbyState,
    StageState,
    StoryBeginState,
    StoryEndState
}

public enum ITEM_ID
{
    NONE,
    Wealth_Gold,
    Wealth_Bluestar,
    Wealth_Diamond,
    Consume_Heart,
    Consume_Limeheart,
    Consume_Bomb,
    Consume_Lightning,
    Consume_Callknight,
    Consume_Callmagician,
    Consume_Callpriest,
    Prompt_Cart,
    Prompt_Gamble,
    Prompt_Inventory,
    Equip_Sword
}

public enum ITEM_TYPE
{
    Wealth,
    Consume,
    Equip,
    Quest,
    Prompt
}

public enum COST_ID
{
    Cash,
    Diamond,
    Gold
}

public enum CHAR_ROLE
{
    None,
    Player,
    Enemy,
    Boss,
    Santa,
    Dealer,
    Smith
}

public enum CHAR_SIDE
{
    Ally,
    Enemy
}

/// <summary>
/// The animation clip names, as the story rows give them.
/// </summary>
public enum ANIM_TYPE
{
    idle,
    run,
    attack,
    damage,
    die,
    victory
}

public enum STORE_PANEL_TAB
{
    cash,
    diamond,
    gold
}

public enum ITEM_PANEL_TAB
{
    consume
}

/// <summary>
/// OnBtnOk of ActionRewardPanel maps each value to a reward flag; a new value gets no flag without
/// a case there.
/// </summary>
public enum ActionRewardType
{
    RateApp,
    FacebookLike,
    TwitterFollow
}
