/*
 * Shared protocol constants. HeadSize adds the three field sizes to 7 bytes, and DataBuffer parses
 * the 14-byte newHeadSize header, whose last 7 bytes hold those fields.
 */
using System;
using UnityEngine;

/// <summary>
/// 目前写死的的常用的消息
/// </summary>
public class Constants
{
    public const Byte key_1 = 0x23;
    public const Int16 key_2 = -0x3BD;
    public const Int32 key_3 = 0xCE6E;

	public const int TypeSize = 1;
	public const int TagSize = 2;
	public const int LenSize = 4;

    public const int HeadSize = TypeSize + TagSize + LenSize;

    public const int newHeadSize = 14;

	public const int EnergeMsg = 1;
	public const int GameMsg = 2;
	public const int CommonNotifyMsg = 100;
}
