/*
 * Reassembles whole messages from received byte chunks. addBuffer appends raw bytes, and getData
 * parses the 14-byte header through HeadInfo once per message. When the whole message has arrived,
 * getData returns a copy of the header plus body and moves any trailing bytes to the front, so the
 * next header starts at offset 0. While a message is incomplete it returns null.
 */
using System;

public class HeadInfo
{
	public byte Type;
	public short Tag;
	public int Len;

	/// <summary>
	/// The first seven header bytes (a byte, a short and an int) are read and dropped, so Type, Tag
	/// and Len come from bytes 7 to 13.
	/// </summary>
	public HeadInfo(byte[] buff)
	{
		ByteBuffer byteBuffer = ByteBuffer.Allocate(buff);
		byteBuffer.ReadByte();
		byteBuffer.ReadShort();
		byteBuffer.ReadInt();
		Type = byteBuffer.ReadByte();
		Tag = byteBuffer.ReadShort();
		Len = byteBuffer.ReadInt();
	}
}

/// <summary>
///     类名：	DataBuffer
///     功能：
///     1、接收后为解析的分组数据进行缓存
///     2、检查完整的消息并返回对象
/// </summary>
public class DataBuffer
{
	private const int BUFLEN_CONST = 32;

	//缓存数据
	private byte[] _dataBuf;
	//消息长度
	private int _dataLen;
	//缓存长度
	private int _bufLen;

	public DataBuffer()
	{
		//默认初始化长度32k
		_dataBuf = new byte[32768];
		_bufLen = 0;
		_dataLen = 0;
	}

	private void readDataLen()
	{
		if (_bufLen < Constants.newHeadSize)
		{
			return;
		}

		byte[] buff = new byte[Constants.newHeadSize];
		Array.Copy(_dataBuf, 0, buff, 0, Constants.newHeadSize);

		if (buff.Length != Constants.newHeadSize)
		{
			return;
		}

		HeadInfo info = new HeadInfo(buff);

		// A negative or oversized body length discards every buffered byte, so the next chunk
		// added is read as a fresh header.
		if (info.Len < 0 || info.Len > int.MaxValue - Constants.newHeadSize)
		{
			//消息头长度无效，丢弃缓存数据
			_dataLen = 0;
			_bufLen = 0;
			return;
		}

		// For example, Len 30 gives a total of 44, so getData waits until at least 44 bytes are
		// buffered.
		_dataLen = Constants.newHeadSize + info.Len;
	}

	/// <summary>
	///     数据缓冲
	/// </summary>
	/// <param name="buf"></param>
	/// <param name="len"></param>
	public void addBuffer(byte[] buf, int len)
	{
		// When the total passes BUFLEN_CONST, the buffer is replaced by an array of exactly the
		// combined length, and the existing bytes are kept.
		if (_bufLen + len > BUFLEN_CONST)
		{
			//更新缓冲区大小
			byte[] temp = _dataBuf;
			_dataBuf = new byte[_bufLen + len];
			Array.Copy(temp, 0, _dataBuf, 0, _bufLen);
		}

		Array.Copy(buf, 0, _dataBuf, _bufLen, len);

		_bufLen = _bufLen + len;
	}

	/// <summary>
	///     获取完整的消息，如果没有返回null
	/// </summary>
	/// <returns></returns>
	public byte[] getData()
	{
		byte[] data = null;
		// _dataLen keeps its parsed value between calls, so the header is read again only after a
		// message has been taken.
		if (_dataLen == 0)
		{
			readDataLen();
		}

		if (_dataLen > 0 && _dataLen <= _bufLen)
		{
			data = new byte[_dataLen];
			Array.Copy(_dataBuf, 0, data, 0, _dataLen);
			if (_dataLen == _bufLen)
			{
				//清空长度和缓内容
				_dataLen = 0;
				_bufLen = 0;
			}
			else
			{
				//剩余消息内容左移
				byte[] leftBuf = new byte[_bufLen - _dataLen];
				Array.Copy(_dataBuf, _dataLen, leftBuf, 0, _bufLen - _dataLen);
				Array.Copy(leftBuf, 0, _dataBuf, 0, _bufLen - _dataLen);
				_bufLen = _bufLen - _dataLen;
				_dataLen = 0;
			}
		}

		return data;
	}
}
