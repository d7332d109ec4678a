/*
 * Builds small byte payloads for pump and inverter commands, wraps each in a Frame named by a
 * string-resource lookup, and hands it to a newly constructed InverterController for CAN
 * transmission. Most methods follow the same template: allocate an array sized by a resource
 * integer, write a command byte or value into fixed slots, then send. Higher-level methods such as
 * SendInverterSetup, SendPumpRegulators and SendPumpPressures read the current calibration or pump
 * data to choose which lower-level frames to send and in what order. A few paths enqueue a
 * ThMessage on MessageQueues instead. Public static fields keep the last value some senders
 * emitted, shared by every caller in the process.
 */
using System;
using Ixrora;

internal static class PumpCommandSender
{
	public enum ChannelState : byte
	{
		StateNone = 0,
		StateActive = 1,
		StateFault = 2
	};
	static System.UInt16 _PumpId;

	public static System.UInt16 PumpId {
		get {return _PumpId;}
		set {_PumpId = value;}
	}
	/// <summary>
	/// Static state written as a side effect of sending: Verbose by SendDebugFlags, Channel by
	/// SendChannelFrame, Mode by SendRangeFlag, RegulatorCode by SendRegulatorCode, LastReading by
	/// SendScaledReading, Armed by SendArmState and Enabled by SendEnableFlag.
	/// </summary>
	public static bool Verbose;
	public static byte Channel;
	public static byte Mode;
	static float _Setpoint;
	public static System.UInt16 RegulatorCode;
	public static System.UInt16 LastReading;
	public static bool Armed;
	public static bool Enabled;

	/// <summary>
	/// Channel is stored only when BooleanDataValue is true, before the frame is built, so it
	/// changes even if transmission later fails.
	/// </summary>
	public static void SendChannelFrame(byte Address, bool BooleanDataValue)
	{
		// Default command byte, kept when the switch below matches no case.
		byte code = (byte)ResourceAccess.GetInt(1);
		if (BooleanDataValue)
			Channel = Address;
		// The byte Address is promoted to int, so the difference can be negative; only differences
		// 0 through 5 pick a resource code, and anything else falls through with the default from
		// above.
		switch (Address - ResourceAccess.GetInt(4)) {
		case 0:
			code = (byte)ResourceAccess.GetInt(24);
			break;
		case 1:
			code = (byte)ResourceAccess.GetInt(42);
			break;
		case 2:
			code = (byte)ResourceAccess.GetInt(6);
			break;
		case 3:
			code = (byte)ResourceAccess.GetInt(43);
			break;
		case 4:
			code = (byte)ResourceAccess.GetInt(46);
			break;
		case 5:
			code = (byte)ResourceAccess.GetInt(47);
			break;
		}
		// Two-slot layout shared by most flag frames: the command code goes in the GetInt(1) slot,
		// and the GetInt(4) slot is written only when the flag is true, otherwise keeping the zero
		// of a freshly allocated array.
		byte[] arregle = new byte[ResourceAccess.GetInt(3)];
		arregle[ResourceAccess.GetInt(1)] = code;
		if (BooleanDataValue)
			arregle[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7589), arregle);
		// A fresh InverterController is built for every frame, with its constructor flag taken
		// from comparing GetInt(1) against zero; every transmitting method below repeats this.
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Same layout as the channel frame, with a fixed command byte; SendModeFrame, SendGainFrame
	/// and SendLimitFrame differ from it only in that byte and in the frame name.
	/// </summary>
	public static void SendStatusFrame(bool BooleanDataValue)
	{
		byte[] arregle = new byte[ResourceAccess.GetInt(3)];
		arregle[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(4);
		if (BooleanDataValue)
			arregle[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7578), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Fixed command byte GetInt(3); the flag slot is set only when BooleanDataValue is true.
	/// </summary>
	public static void SendModeFrame(bool BooleanDataValue)
	{
		byte[] arregle = new byte[ResourceAccess.GetInt(3)];
		arregle[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(3);
		if (BooleanDataValue)
			arregle[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7583), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Fixed command byte GetInt(29); otherwise identical to SendStatusFrame.
	/// </summary>
	public static void SendGainFrame(bool BooleanDataValue)
	{
		byte[] arregle = new byte[ResourceAccess.GetInt(3)];
		arregle[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(29);
		if (BooleanDataValue)
			arregle[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7572), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Fixed command byte GetInt(49); otherwise identical to SendStatusFrame.
	/// </summary>
	public static void SendLimitFrame(bool BooleanDataValue)
	{
		byte[] arregle = new byte[ResourceAccess.GetInt(3)];
		arregle[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(49);
		if (BooleanDataValue)
			arregle[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7561), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Writes both arguments unconditionally into the two slots; SendInverterSetup and
	/// SendInverterDefaults build all their CAN traffic from this.
	/// </summary>
	public static void SendBytePair(byte in_bits, byte out_bits)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage [ResourceAccess.GetInt(1)] = in_bits;
		amessage [ResourceAccess.GetInt(4)] = out_bits;
		Frame message = new Frame(StringResources.LookupString(7566), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// One-byte payload sized by GetInt(4), with data in the GetInt(1) slot.
	/// </summary>
	public static void SendByte(byte data)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(4)];
		amessage [ResourceAccess.GetInt(1)] = data;
		Frame message = new Frame(StringResources.LookupString(7555), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Chooses pairs by inverter type: the first type sends a mode-dependent pair and then a fixed
	/// pair, the second sends one mode-dependent pair, the type compared with != sends nothing, and
	/// any other type sends one fixed pair.
	/// </summary>
	public static void SendInverterSetup(string mode)
	{
		if (Ixrora.Calibration.curr_calibration.inverter_type == StringResources.LookupString(6776))
		{
			if (mode == StringResources.LookupString(6780))
				SendBytePair((byte)ResourceAccess.GetInt(4), (byte)ResourceAccess.GetInt(4));
			else
				SendBytePair((byte)ResourceAccess.GetInt(4), (byte)ResourceAccess.GetInt(1));
			// Runs after the mode-dependent pair, so this inverter type always receives two
			// frames, in this order.
			SendBytePair((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(4));
		}
		else if (Ixrora.Calibration.curr_calibration.inverter_type == StringResources.LookupString(6769))
		{
			if (mode == StringResources.LookupString(6780))
				SendBytePair((byte)ResourceAccess.GetInt(4), (byte)ResourceAccess.GetInt(4));
			else
				SendBytePair((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(4));
		}
		else if (Ixrora.Calibration.curr_calibration.inverter_type != StringResources.LookupString(6773))
		{
			// Reached only for inverter types that matched neither earlier comparison and differ
			// from the third.
			SendBytePair((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(4));
		}
	}
	/// <summary>
	/// Three of the four branches send pairs through SendBytePair; the first branch and the final
	/// else send the same pair, and the second sends two pairs in sequence.
	/// </summary>
	public static void SendInverterDefaults()
	{
		if (Ixrora.Calibration.curr_calibration.inverter_type == StringResources.LookupString(6765))
		{
			SendBytePair((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(1));
		}
		else if (Ixrora.Calibration.curr_calibration.inverter_type == StringResources.LookupString(6753))
		{
			SendBytePair((byte)ResourceAccess.GetInt(4), (byte)ResourceAccess.GetInt(1));
			SendBytePair((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(1));
		}
		else if (Ixrora.Calibration.curr_calibration.inverter_type == StringResources.LookupString(6757))
		{
			// Starts from default(ThMessage), so only id_message is set explicitly; this inverter
			// type goes through a new MessageQueues instance, with GetInt(3) as the second
			// argument, and gets no CAN frame.
			Ixrora.ThMessage thMessage = default(Ixrora.ThMessage);
			thMessage.id_message = ResourceAccess.GetInt(202);
			new MessageQueues().Enqueue(thMessage, ResourceAccess.GetInt(3));
		}
		else
		{
			SendBytePair((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(1));
		}
	}
	/// <summary>
	/// The value is logged first in every case; one inverter type then gets a queued message and an
	/// early return, and all others get a CAN frame.
	/// </summary>
	public static void SendNumericValue(int value)
	{
		string text = string.Concat(StringResources.LookupString(6749), value.ToString());
		LoggingSetup.LogDebug(text);
		if (Ixrora.Calibration.curr_calibration.inverter_type == StringResources.LookupString(6729))
		{
			Ixrora.ThMessage thMessage = default(Ixrora.ThMessage);
			thMessage.id_message = ResourceAccess.GetInt(203);
			MessageQueues queues = new MessageQueues();
			// Casting int to ushort keeps only the low 16 bits in an unchecked context: 70000
			// becomes 4464 and -1 becomes 65535.
			thMessage.message = (ushort)value;
			queues.Enqueue(thMessage, ResourceAccess.GetInt(3));
			return;
		}
		// Other inverter types send the float from Serializer.ConvertToFloat as the four bytes
		// BitConverter produces, in the machine's byte order.
		float converted = Serializer.ConvertToFloat(value);
		byte[] arregle = BitConverter.GetBytes(converted);
		Frame message = new Frame(StringResources.LookupString(6721), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Two-byte payload in BitConverter order; the pump methods below use this as their value frame
	/// and SendUShortLimit as their limit frame.
	/// </summary>
	public static void SendUShortValue(ushort value)
	{
		byte[] arregle = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(6726), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}

	/// <summary>
	/// Holds the last value passed to SendFloatValue.
	/// </summary>
	public static float Setpoint {
		get {return _Setpoint;}
		set {_Setpoint = value;}
	}

	public static void SendFloatValue(float value)
	{
		// Setpoint is stored before the frame is sent, so it updates even if transmission throws.
		Setpoint = value;
		byte[] arregle = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(6715), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendUShortGain(ushort value)
	{
		byte[] arregle = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(6704), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// RegulatorCode is updated and logged only after transmit returns, so an exception from
	/// sending leaves the previous code in place.
	/// </summary>
	public static void SendRegulatorCode(ushort value)
	{
		byte[] arregle = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(6709), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
		RegulatorCode = value;
		LoggingSetup.LogInfo(string.Concat(StringResources.LookupString(6698), RegulatorCode.ToString()));
	}
	public static void SendUShortLimit(ushort value)
	{
		byte[] arregle = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(6683), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Currents are multiplied by GetFloat(11) and cast to ushort, which drops any fractional part.
	/// </summary>
	public static void SendPumpRegulators()
	{
		string equipment = Ixrora.ParamDataPump.current_PumpData.PumpEquipment;
		if (equipment != StringResources.LookupString(6672))
		{
			// One equipment type sends only a value frame from the first current; the other sends
			// a limit frame from the first current, then a value frame from the second.
			if (equipment == StringResources.LookupString(6661))
			{
				SendUShortValue((ushort)(Ixrora.ParamDataPump.current_PumpData.I_RegulatorCurrentForInjTests * ResourceAccess.GetFloat(11)));
			}
			else if (equipment == StringResources.LookupString(6899))
			{
				SendUShortLimit((ushort)(Ixrora.ParamDataPump.current_PumpData.I_RegulatorCurrentForInjTests * ResourceAccess.GetFloat(11)));
				SendUShortValue((ushort)(Ixrora.ParamDataPump.current_PumpData.II_RegulatorCurrentForInjTests * ResourceAccess.GetFloat(11)));
			}
		}
		// Checked independently of the equipment branch, so for the two-frame equipment a second
		// limit frame, from DRVP_NominalCurrent, can follow the first.
		if (Ixrora.ParamDataPump.current_PumpData.PressureControl == StringResources.LookupString(6882))
			SendUShortLimit((ushort)(Ixrora.ParamDataPump.current_PumpData.DRVP_NominalCurrent * ResourceAccess.GetFloat(11)));
	}
	/// <summary>
	/// Mirrors SendPumpRegulators with caller-supplied values: two equipment types send first as a
	/// value frame, the third sends first as a limit and second as a value, and the
	/// pressure-control check adds a limit frame from control on top.
	/// </summary>
	public static void SendPumpPressures(float first, float second, float control)
	{
		string equipment = Ixrora.ParamDataPump.current_PumpData.PumpEquipment;
		if (equipment == StringResources.LookupString(6869))
		{
			SendUShortValue((ushort)(first * ResourceAccess.GetFloat(11)));
		}
		else if (equipment == StringResources.LookupString(6842))
		{
			SendUShortValue((ushort)(first * ResourceAccess.GetFloat(11)));
		}
		else if (equipment == StringResources.LookupString(6824))
		{
			SendUShortLimit((ushort)(first * ResourceAccess.GetFloat(11)));
			SendUShortValue((ushort)(second * ResourceAccess.GetFloat(11)));
		}
		if (Ixrora.ParamDataPump.current_PumpData.PressureControl == StringResources.LookupString(6823))
			SendUShortLimit((ushort)(control * ResourceAccess.GetFloat(11)));
	}
	/// <summary>
	/// When is_on is false, the single byte keeps the zero of the new array.
	/// </summary>
	public static void SendPumpFlag(bool is_on)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(4)];
		if (is_on)
			amessage [ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(6794), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}

	/// <summary>
	/// Returns the converted DAC value, not the raw reading; LastReading keeps the raw input.
	/// </summary>
	public static System.UInt16 SendScaledReading(System.UInt16 info_ampl)
	{
		LastReading = info_ampl;
		// Example: info_ampl 1000 with krds 2 and zrds 10 gives 1000 / 2 + 10 = 510, then cast to
		// ushort.
		System.UInt16 ampl_for_dac = (System.UInt16)(info_ampl / Ixrora.Calibration.curr_calibration.krds + Ixrora.Calibration.curr_calibration.zrds);
		byte[] arr_amp_dac = BitConverter.GetBytes(ampl_for_dac);
		byte[] arr_pump_pwm = BitConverter.GetBytes(Serializer.DrvPolarity(info_ampl, Ixrora.Calibration.curr_calibration.drv_type));
		// Four-byte payload: two bytes of the DAC value followed by two bytes of the
		// Serializer.DrvPolarity result for the calibration's drv_type.
		byte[] arregle = new byte[ResourceAccess.GetInt(12)];

		arregle[ResourceAccess.GetInt(1)] = arr_amp_dac[ResourceAccess.GetInt(1)];
		arregle[ResourceAccess.GetInt(4)] = arr_amp_dac[ResourceAccess.GetInt(4)];

		arregle[ResourceAccess.GetInt(3)] = arr_pump_pwm[ResourceAccess.GetInt(1)];
		arregle[ResourceAccess.GetInt(11)] = arr_pump_pwm[ResourceAccess.GetInt(4)];

		Frame message = new Frame(StringResources.LookupString(6799), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
		return ampl_for_dac;
	}

	/// <summary>
	/// Converts the calibrated setpoint temperature to a DAC count, e.g. setpoint_temp 50, ktemp1 2
	/// and ztemp1 100 give 50 / 2 + 100 = 125, then cast to uint.
	/// </summary>
	public static void SendSetpointTemperature()
	{
		uint temp_dac = (uint)(Ixrora.Calibration.curr_calibration.setpoint_temp / Ixrora.Calibration.curr_calibration.ktemp1 + Ixrora.Calibration.curr_calibration.ztemp1);
		byte[] arr_temp_dac = new byte[ResourceAccess.GetInt(10)];
		byte[] arr_dac = BitConverter.GetBytes(temp_dac);
		// The first written slot holds the constant byte GetInt(4); the four bytes of the uint
		// follow in the next four written slots.
		arr_temp_dac[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(4);
		arr_temp_dac[ResourceAccess.GetInt(4)] = arr_dac[ResourceAccess.GetInt(1)];

		arr_temp_dac[ResourceAccess.GetInt(3)] = arr_dac[ResourceAccess.GetInt(4)];
		arr_temp_dac[ResourceAccess.GetInt(11)] = arr_dac[ResourceAccess.GetInt(3)];
		arr_temp_dac[ResourceAccess.GetInt(12)] = arr_dac[ResourceAccess.GetInt(11)];
		Frame message = new Frame(StringResources.LookupString(6788), arr_temp_dac);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}

	/// <summary>
	/// In both branches Verbose gets the same boolean that is passed to SendRangeFlag, and
	/// SendPolarity gets the opposite resource comparison; the true branch sets Verbose first,
	/// while the false branch sets it only after both frames are sent.
	/// </summary>
	public static void SendDebugFlags(bool stabilize)
	{
		if (stabilize)
		{
			Verbose = ResourceAccess.GetInt(4) != 0;
			SendPolarity(ResourceAccess.GetInt(1) != 0);
			SendRangeFlag(ResourceAccess.GetInt(4) != 0);
		}
		else
		{
			SendPolarity(ResourceAccess.GetInt(4) != 0);
			SendRangeFlag(ResourceAccess.GetInt(1) != 0);
			Verbose = ResourceAccess.GetInt(1) != 0;
		}
		// Logged at error level on every call, whichever branch ran.
		LoggingSetup.LogError(string.Concat(StringResources.LookupString(7033), stabilize.ToString()));
	}
	/// <summary>
	/// Unlike the optional flag slot above, the second slot is written in both cases, with
	/// GetInt(1) when true and GetInt(4) when false.
	/// </summary>
	public static void SendPolarity(bool stabilize)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(44);
		if (stabilize)
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(1);
		else
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7031), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Mode mirrors the byte written into the second slot, so it reflects the last range flag sent.
	/// </summary>
	public static void SendRangeFlag(bool stabilize)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(48);
		if (stabilize)
		{
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(1);
			Mode = (byte)ResourceAccess.GetInt(1);
		}
		else
		{
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
			Mode = (byte)ResourceAccess.GetInt(4);
		}
		Frame message = new Frame(StringResources.LookupString(7020), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Single-byte frame; SendPiezoValue sends its chosen value through this.
	/// </summary>
	public static void SendTimingByte(byte Data)
	{
		byte[] arregle = new byte[ResourceAccess.GetInt(4)];
		arregle[ResourceAccess.GetInt(1)] = Data;
		Frame message = new Frame(StringResources.LookupString(7009), arregle);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Uses the same command byte, GetInt(50), as SendArmState; the two differ only in frame name
	/// and in that SendArmState also records Armed.
	/// </summary>
	public static void SendToggle(bool stabilize)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(50);
		if (stabilize)
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7014), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendArmState(bool stabilize)
	{
		// Armed is stored before the frame is built, so it changes even if sending fails.
		Armed = stabilize;
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(50);
		if (stabilize)
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(7003), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Enabled is set in both branches from resource comparisons, while the payload flag slot is
	/// written only for true.
	/// </summary>
	public static void SendEnableFlag(bool stabilize)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage[ResourceAccess.GetInt(1)] = (byte)ResourceAccess.GetInt(46);
		if (stabilize)
		{
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
			Enabled = ResourceAccess.GetInt(4) != 0;
		}
		else
		{
			Enabled = ResourceAccess.GetInt(1) != 0;
		}
		Frame message = new Frame(StringResources.LookupString(6992), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}

	/// <summary>
	/// The hard path optionally multiplies by kv_piezo, then casts the float to byte, dropping the
	/// fraction (12.7 becomes 12); it sends and returns that byte. The soft path sends and returns
	/// Kint_soft unchanged.
	/// </summary>
	public static byte SendPiezoValue(byte Kint_soft, bool use_kint_hard, bool is_vnom_for_hardware_kint, float I_for_hardware_kint)
	{
		// If an exception is thrown before either branch assigns Kint_Final, this default is
		// returned after the error is logged.
		byte Kint_Final = (byte)ResourceAccess.GetInt(1);
		try
		{

			if (use_kint_hard)
			{
				if (is_vnom_for_hardware_kint)
				{
					I_for_hardware_kint *= Ixrora.Calibration.curr_calibration.kv_piezo;
				}

				LoggingSetup.LogTrace(StringResources.LookupString(6997) + I_for_hardware_kint.ToString());
				SendTimingByte((byte)I_for_hardware_kint);
				Kint_Final = (byte)I_for_hardware_kint;

			}
			else
			{
				LoggingSetup.LogTrace(StringResources.LookupString(6971) + Kint_soft.ToString());
				SendTimingByte(Kint_soft);
				Kint_Final = Kint_soft;
			}
		}
		catch (Exception ex)
		{
			LoggingSetup.LogError(StringResources.LookupString(6956) + ex.Message);
		}
		return Kint_Final;
	}
	/// <summary>
	/// Single-byte frame; SendCodeByte, SendIdByte and SendTypeByte below build the same layout and
	/// differ only in frame name.
	/// </summary>
	public static void SendReserveByte(byte data)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(4)];
		amessage [ResourceAccess.GetInt(1)] = data;
		Frame message = new Frame(StringResources.LookupString(6928), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// The name-only Frame constructor leaves Payload null and sets Length from GetInt(1);
	/// SendStartCommand, SendStopCommand and SendAcknowledge use it the same way.
	/// </summary>
	public static void SendResetCommand()
	{
		Frame message = new Frame(StringResources.LookupString(6933));
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendStartCommand()
	{
		Frame message = new Frame(StringResources.LookupString(6922));
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendStopCommand()
	{
		Frame message = new Frame(StringResources.LookupString(6927));
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Two-slot layout with a caller-supplied first byte; the second slot is set only when drv1 is
	/// true.
	/// </summary>
	public static void SendByteWithFlag(byte new_v1, bool drv1)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(3)];
		amessage[ResourceAccess.GetInt(1)] = new_v1;
		if (drv1)
			amessage[ResourceAccess.GetInt(4)] = (byte)ResourceAccess.GetInt(4);
		Frame message = new Frame(StringResources.LookupString(6916), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendCodeByte(byte data)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(4)];
		amessage [ResourceAccess.GetInt(1)] = data;
		Frame message = new Frame(StringResources.LookupString(7161), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Sends the two bytes of a signed short in machine order; on a little-endian machine -2
	/// becomes FE FF.
	/// </summary>
	public static void SendShortValue(short value)
	{
		byte[] amessage = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(7166), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	/// <summary>
	/// Same encoding as SendShortValue under a different frame name.
	/// </summary>
	public static void SendShortOffset(short value)
	{
		byte[] amessage = BitConverter.GetBytes(value);
		Frame message = new Frame(StringResources.LookupString(7155), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendAcknowledge()
	{
		Frame message = new Frame(StringResources.LookupString(7144));
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendIdByte(byte data)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(4)];
		amessage [ResourceAccess.GetInt(1)] = data;
		Frame message = new Frame(StringResources.LookupString(7150), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}
	public static void SendTypeByte(byte data)
	{
		byte[] amessage = new byte[ResourceAccess.GetInt(4)];
		amessage [ResourceAccess.GetInt(1)] = data;
		Frame message = new Frame(StringResources.LookupString(7139), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
	}

	/// <summary>
	/// Three-byte payload: two bytes of the corrected distance, then reset unchanged.
	/// </summary>
	public static void SendProximityOffset(ushort distance, byte reset)
	{
		short correction = (short)ResourceAccess.GetInt(1);
		// The correction switches from the GetInt(1) default to GetInt(204) only when the
		// calibration's machine string contains the looked-up substring.
		if (Ixrora.Calibration.curr_calibration.machine.Contains(StringResources.LookupString(7128)))
			correction = (short)ResourceAccess.GetInt(204);
		// Example: distance 100, offset_prox 20 and a correction of 5 give 125 before the ushort
		// cast.
		ushort corrected = (ushort)(distance + Ixrora.Calibration.curr_calibration.offset_prox + correction);
		byte[] bytes = BitConverter.GetBytes(corrected);
		byte[] amessage = new byte[ResourceAccess.GetInt(11)];
		amessage[ResourceAccess.GetInt(1)] = bytes[ResourceAccess.GetInt(1)];
		amessage[ResourceAccess.GetInt(4)] = bytes[ResourceAccess.GetInt(4)];
		amessage[ResourceAccess.GetInt(3)] = reset;
		Frame message = new Frame(StringResources.LookupString(7135), amessage);
		new InverterController(ResourceAccess.GetInt(1) != 0).transmit_message_to_CAN(message);
    }
}
