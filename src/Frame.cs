/// <summary>
/// Pairs a message name with a byte payload: the name-only constructor leaves Payload null and
/// takes Length from a resource integer, the other from the array.
/// </summary>
class Frame
{
    string message;
	int len;
	byte[] arr;

	public string Name{
		set{
			message = value;
		}
		get{ return message;}
	}
	public int Length{
		set{
			len = value;
		}
		get{ return len;}
	}
	public byte[] Payload{
		set{
			arr = value;
		}
		get{ return arr;}
	}

	public Frame (string mess)
	{
		Name = mess;
		Length = ResourceAccess.GetInt(1);
	}

	public Frame (string mess, byte[] arregle){
		Name = mess;
		Payload = arregle;
		Length = Payload.Length;
	}
}
