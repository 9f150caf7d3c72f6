/// <summary> One member per bullet, numbered in config order: PoolManager indexes its caches by it. </summary>
public enum BulletType
{
    Ball,
    Spinner,
    Heavy
}

public enum BehaviorOption
{
    LineNear,
    Random
}

/// <summary> The names are the material files under ConfigMaterial. </summary>
public enum eBlockMaterial
{
    Invalid,
    Cube,
    RedDead
}
