using UnityEngine;

/// <summary>
/// 포메이션 하나: 사용 안함 여부와 여섯 자리. 배열 원소에 바로 쓰므로 struct.
/// </summary>
public struct _skPos
{
    public bool bDontUse;
    public _position[] pos;
}

/// <summary>
/// 자리 하나의 위치, 회전, 스탯 강화 단계.
/// </summary>
public struct _position
{
    public Vector3 position;
    public Vector3 rotation;
    public int stepHp;
    public int stepAtk;
    public int stepAngle;
    public int stepSpd;
    public int stepAtkSpd;
}
