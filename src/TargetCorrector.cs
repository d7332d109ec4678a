/*
 * Computes and applies time-shift corrections to curves of injected quantity over elapsed time,
 * measured at several pressure stages, using Json.NET records that pass through
 * CryptoHelper.DecryptText on read and CryptoHelper.EncryptText before the last write.
 * DecodeParameters turns a fixed-length character code into a checksum-verified list of 18 scaled
 * values. CorrectTargetFile and CorrectCivilFile apply such a list to a stored target or to fresh
 * measurements. ComputeCorrectionValues works the other way: it compares measurements with a
 * stored target and produces 18 rounded integers. The numeric work rests on least-squares line
 * fits, piecewise-linear shift profiles over quantity bands, curve resampling, and FindBestRange's
 * search for the quantity window that best matches observed time shifts.
 */
using Ixrora;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// No method reads or changes instance state except through the alphabet field, so the public
/// methods can be called in any order. Besides logging, their only side effects are the files that
/// CorrectTargetFile and CorrectCivilFile write, and each of these also writes a plain JSON copy
/// under MainWindow.pathCal.
/// </summary>
internal class TargetCorrector
{
	/// <summary>
	/// Symbol table for IndexOfSymbol, where a character's position in this string is its symbol
	/// value. The string must be at least as long as the positions IndexOfSymbol scans, because it
	/// indexes the string directly.
	/// </summary>
	private string alphabet = StringResources.LookupString(10074);

	public TargetCorrector()
	{
	}

	/// <summary>
	/// Loads a target, replaces its ReturnTime with returnTime minus one decoded parameter, and
	/// writes the result twice. Every failure path returns the value the flag starts with: a load
	/// error (logged), a code that fails to decode, or an exception while decoding or writing. Only
	/// a complete run returns the value set right after loading.
	/// </summary>
	public bool CorrectTargetFile(string calibrationPath, int returnTime, string parameterCode)
	{
		bool result = ResourceAccess.GetInt(1) != 0;
		trgdata target = default(trgdata);
		try
		{
			string text = System.IO.File.ReadAllText(calibrationPath);
			// Reading, decryption and parsing all sit in this try, so an exception from any of
			// them goes to the catch below and leaves result at its starting value.
			target = JsonConvert.DeserializeObject<trgdata>(CryptoHelper.DecryptText(text));
			result = ResourceAccess.GetInt(4) != 0;
		}
		catch (Exception ex)
		{
			LoggingSetup.LogError(StringResources.LookupString(10043) + ex.Message);
		}
		// Without a loaded target there is nothing to rewrite, so the method returns before the
		// code is decoded.
		if (!result)
		{
			return result;
		}
		try
		{
			// Decoding happens inside the try, so a null code, which throws in ToUpper, ends in
			// the catch and returns the failure value.
			List<double> parameters = this.DecodeParameters(parameterCode);
			// A code that fails to decode gives a one-element list, and the file is left as it is.
			if (parameters.Count == ResourceAccess.GetInt(4))
			{
				return ResourceAccess.GetInt(1) != 0;
			}
			// The parameter is truncated toward zero by the int cast. For example, returnTime 500
			// with a parameter of 12.7 stores 488, and a parameter of −3.6 stores 503.
			target.ReturnTime = returnTime - (int)parameters[ResourceAccess.GetInt(1)];
			string content = JsonConvert.SerializeObject(target);
			// The path is built by plain string concatenation, and GetDirectoryName returns no
			// trailing separator, so any separator must come from the looked-up suffix.
			string signaturePath = System.IO.Path.GetDirectoryName(calibrationPath) + StringResources.LookupString(10030);
			// The plain JSON is written before content is replaced by its encrypted form. If this
			// write throws, the encrypted write below does not happen.
			System.IO.File.WriteAllText(MainWindow.pathCal + StringResources.LookupString(10015), content);
			content = CryptoHelper.EncryptText(content);
			// The encrypted text goes to the file beside the calibration file, not back to
			// calibrationPath.
			System.IO.File.WriteAllText(signaturePath, content);
		}
		catch (Exception)
		{
			result = ResourceAccess.GetInt(1) != 0;
		}
		return result;
	}

	/// <summary>
	/// Builds a new target from raw measurements, a family record and a decoded parameter list. For
	/// each of three pressure stages, the points are moved in time by a piecewise-linear profile
	/// over injected quantity and then resampled onto their original times. The three corrected
	/// lists become data800, data1600 and data2000. The record goes as plain JSON under
	/// MainWindow.pathCal and in encrypted form to outputPath. Exceptions raised between the load
	/// and the final write are not caught.
	/// </summary>
	public bool CorrectCivilFile(string outputPath, civdata[] measurements, List<double> parameters, string familyPath, int returnTime)
	{
		bool result = ResourceAccess.GetInt(4) != 0;
		civfam family = default(civfam);
		try
		{
			// A read, decrypt or parse failure is logged and sets result to the failure value, but
			// execution continues to the stage check before the early return below.
			family = JsonConvert.DeserializeObject<civfam>(CryptoHelper.DecryptText(System.IO.File.ReadAllText(familyPath)));
		}
		catch (Exception ex)
		{
			result = ResourceAccess.GetInt(1) != 0;
			LoggingSetup.LogError(StringResources.LookupString(9997) + ex.Message);
		}
		// Json.NET leaves a field absent from the file at zero, so a family record without stage
		// pressures gets both StageFour and StageFive from resources. The check looks at StageFour
		// only.
		if (family.StageFour == 0)
		{
			family.StageFour = ResourceAccess.GetInt(162);
			family.StageFive = ResourceAccess.GetInt(163);
		}
		// A one-element parameter list is the mark of a code that failed to decode.
		if (!result || parameters.Count == ResourceAccess.GetInt(4))
		{
			return ResourceAccess.GetInt(1) != 0;
		}
		// The start time found on stage GetInt(164) anchors the line that XValueAt0 and XValueAt50
		// are read from. Each is the time at which that line reaches a fixed quantity, less
		// parameter values.
		int startTime = this.FindStartTime(measurements);
		// The fit is forced through the point (startTime, GetFloat(8)), so only its slope is free.
		VoltageRange pilotFit = this.FitThroughPoint(measurements, ResourceAccess.GetInt(164), startTime, ResourceAccess.GetFloat(8));
		float xValue0 = (float)(this.SolveForTime(ResourceAccess.GetFloat(9), pilotFit) - parameters[ResourceAccess.GetInt(4)]);
		// XValueAt50 subtracts the sum of two parameters, one of which XValueAt0 also uses.
		// ComputeCorrectionValues matches this by taking offset50 net of offset0.
		float xValue50 = (float)(this.SolveForTime(ResourceAccess.GetFloat(10), pilotFit) - (parameters[ResourceAccess.GetInt(3)] + parameters[ResourceAccess.GetInt(4)]));
		// lowFlow is where the middle quantity band starts. The parameter is divided by
		// GetDouble(2) here, and ComputeCorrectionValues multiplies by the same value when it
		// derives flowOffset. A divisor of 10 would turn a parameter of 5 into a start 0.5 above
		// FlowLowPoint.
		double lowFlow = family.FlowLowPoint + parameters[ResourceAccess.GetInt(11)] / ResourceAccess.GetDouble(2);
		double baseShift3 = parameters[ResourceAccess.GetInt(12)];
		// The band edges are cumulative: each one adds its increment to the edge before it.
		// Increments 3, 2, 1 and 4 give base, low, mid and high shifts of 3, 5, 6 and 10.
		double lowShift = baseShift3 + parameters[ResourceAccess.GetInt(10)];
		double midShift = lowShift + parameters[ResourceAccess.GetInt(24)];
		double highShift = midShift + parameters[ResourceAccess.GetInt(42)];

		// Points at pressure GetInt(165) are selected with the GetInt(4) flag. This flag decides
		// whether points with a quantity at or below GetFloat(9) are kept.
		List<civdata> stage3 = this.SelectStage(measurements, ResourceAccess.GetInt(165), ResourceAccess.GetInt(4) != 0);
		List<civdata> corrected3 = new List<civdata>();
		List<civdata> shifted3 = new List<civdata>();
		// In the time-shift pass, a point whose ElapsedTime equals GetFloat(9) is copied
		// unchanged. Any other point has its time reduced by a shift read from a three-band
		// profile over its injected quantity.
		for (int i = ResourceAccess.GetInt(1); i < stage3.Count; i += ResourceAccess.GetInt(4))
		{
			civdata item = default(civdata);
			if (stage3[i].ElapsedTime == ResourceAccess.GetFloat(9))
			{
				item.InjectedQuantity = stage3[i].InjectedQuantity;
				item.ElapsedTime = stage3[i].ElapsedTime;
				item.press = stage3[i].press;
				shifted3.Add(item);
			}
			else
			{
				// The last band takes every quantity not below its start, so some band always
				// overwrites this initial value unless the quantity is NaN.
				double shift = ResourceAccess.GetDouble(1);
				if (stage3[i].InjectedQuantity < lowFlow)
				{
					shift = Serializer.Interpolation.Linear(stage3[i].InjectedQuantity, ResourceAccess.GetDouble(1), lowFlow, baseShift3, lowShift);
				}
				else if (stage3[i].InjectedQuantity < lowFlow + family.DeltaFlowP3)
				{
					// Across the middle band the shift moves from lowShift to midShift. A quantity
					// halfway between lowFlow and lowFlow + DeltaFlowP3 gets the mean of the two.
					shift = Serializer.Interpolation.Linear(stage3[i].InjectedQuantity, lowFlow, lowFlow + family.DeltaFlowP3, lowShift, midShift);
				}
				else if (stage3[i].InjectedQuantity >= lowFlow + family.DeltaFlowP3)
				{
					// Above the middle band the shift is interpolated from midShift toward
					// highShift, which it reaches at Flow4AtP3.
					shift = Serializer.Interpolation.Linear(stage3[i].InjectedQuantity, lowFlow + family.DeltaFlowP3, family.Flow4AtP3, midShift, highShift);
				}
				// A positive shift makes the point earlier. Quantity and pressure carry over
				// unchanged.
				item.ElapsedTime = stage3[i].ElapsedTime - (float)shift;
				item.InjectedQuantity = stage3[i].InjectedQuantity;
				item.press = stage3[i].press;
				shifted3.Add(item);
			}
		}
		// In the resampling pass, each output point keeps the time and pressure of stage3[i] and
		// takes the quantity of the shifted curve at that time, read from the segment between
		// shifted3[i] and a neighbour. The pass needs at least two points, because every branch
		// reads a neighbour. The two lists line up index for index, because the first pass adds
		// exactly one item per stage point.
		for (int i = ResourceAccess.GetInt(1); i < shifted3.Count; i += ResourceAccess.GetInt(4))
		{
			civdata item = default(civdata);
			double quantity;
			// A shifted point at or before its original time is paired with the next shifted
			// point, or with the previous one at the end of the list. For example, an original
			// time of 100, a shifted point (95, 10) and a next point (105, 12) give a quantity of
			// 11.
			if (stage3[i].ElapsedTime >= shifted3[i].ElapsedTime)
			{
				if (i + ResourceAccess.GetInt(4) >= shifted3.Count)
				{
					quantity = Serializer.Interpolation.Linear(stage3[i].ElapsedTime, shifted3[i].ElapsedTime, shifted3[i - ResourceAccess.GetInt(4)].ElapsedTime, shifted3[i].InjectedQuantity, shifted3[i - ResourceAccess.GetInt(4)].InjectedQuantity);
				}
				else
				{
					quantity = Serializer.Interpolation.Linear(stage3[i].ElapsedTime, shifted3[i].ElapsedTime, shifted3[i + ResourceAccess.GetInt(4)].ElapsedTime, shifted3[i].InjectedQuantity, shifted3[i + ResourceAccess.GetInt(4)].InjectedQuantity);
				}
			}
			else if (i == 0)
			{
				quantity = Serializer.Interpolation.Linear(stage3[i].ElapsedTime, shifted3[i].ElapsedTime, shifted3[i + ResourceAccess.GetInt(4)].ElapsedTime, shifted3[i].InjectedQuantity, shifted3[i + ResourceAccess.GetInt(4)].InjectedQuantity);
			}
			else
			{
				quantity = Serializer.Interpolation.Linear(stage3[i].ElapsedTime, shifted3[i].ElapsedTime, shifted3[i - ResourceAccess.GetInt(4)].ElapsedTime, shifted3[i].InjectedQuantity, shifted3[i - ResourceAccess.GetInt(4)].InjectedQuantity);
			}
			item.ElapsedTime = stage3[i].ElapsedTime;
			item.press = stage3[i].press;
			item.InjectedQuantity = (float)quantity;
			corrected3.Add(item);
		}

		// Stage five uses the same cumulative edge pattern, with its own parameter indices.
		double baseShift5 = parameters[ResourceAccess.GetInt(44)];
		lowShift = baseShift5 + parameters[ResourceAccess.GetInt(48)];
		midShift = lowShift + parameters[ResourceAccess.GetInt(49)];
		highShift = midShift + parameters[ResourceAccess.GetInt(50)];
		// Stage five's band edges move with pressure: the family slopes are scaled by (StageFive −
		// GetInt(165)) / GetFloat(0). A StageFive equal to GetInt(165) therefore gives exactly the
		// stage-three edges, lowFlow and lowFlow + DeltaFlowP3.
		double minFlow5 = lowFlow + family.SLQminP5 * (family.StageFive - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		double maxFlow5 = lowFlow + family.DeltaFlowP3 + family.SlopeFlowMaxP5 * (family.StageFive - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		List<civdata> stage5 = this.SelectStage(measurements, family.StageFive, ResourceAccess.GetInt(4) != 0);
		List<civdata> corrected5 = new List<civdata>();
		// pilotShift5 is the value of the base-to-low line (baseShift5 at GetDouble(1), lowShift
		// at minFlow5) at Flow1AtP5. The lowest band ends on this value and the next band starts
		// from it, so the profile has no step at Flow1AtP5.
		double pilotShift5 = Serializer.Interpolation.Linear(family.Flow1AtP5, ResourceAccess.GetDouble(1), minFlow5, baseShift5, lowShift);
		List<civdata> shifted5 = new List<civdata>();
		for (int i = ResourceAccess.GetInt(1); i < stage5.Count; i += ResourceAccess.GetInt(4))
		{
			civdata item = default(civdata);
			if (stage5[i].ElapsedTime == ResourceAccess.GetFloat(9))
			{
				item.InjectedQuantity = stage5[i].InjectedQuantity;
				item.ElapsedTime = stage5[i].ElapsedTime;
				item.press = stage5[i].press;
				shifted5.Add(item);
			}
			else
			{
				double shift = ResourceAccess.GetDouble(1);
				// Only this lowest band adds the extra parameter to baseShift5, so that parameter
				// affects quantities below Flow1AtP5 alone.
				if (stage5[i].InjectedQuantity < family.Flow1AtP5)
				{
					shift = Serializer.Interpolation.Linear(stage5[i].InjectedQuantity, ResourceAccess.GetDouble(1), family.Flow1AtP5, baseShift5 + parameters[ResourceAccess.GetInt(51)], pilotShift5);
				}
				else if (stage5[i].InjectedQuantity < minFlow5)
				{
					shift = Serializer.Interpolation.Linear(stage5[i].InjectedQuantity, family.Flow1AtP5, minFlow5, pilotShift5, lowShift);
				}
				else if (stage5[i].InjectedQuantity < maxFlow5)
				{
					shift = Serializer.Interpolation.Linear(stage5[i].InjectedQuantity, minFlow5, maxFlow5, lowShift, midShift);
				}
				else if (stage5[i].InjectedQuantity >= maxFlow5)
				{
					shift = Serializer.Interpolation.Linear(stage5[i].InjectedQuantity, maxFlow5, family.Flow4AtP5, midShift, highShift);
				}
				item.InjectedQuantity = stage5[i].InjectedQuantity;
				item.ElapsedTime = stage5[i].ElapsedTime - (float)shift;
				item.press = stage5[i].press;
				shifted5.Add(item);
			}
		}
		// Resamples stage five onto its original times by the same rules as stage three.
		for (int i = ResourceAccess.GetInt(1); i < shifted5.Count; i += ResourceAccess.GetInt(4))
		{
			civdata item = default(civdata);
			double quantity;
			if (stage5[i].ElapsedTime >= shifted5[i].ElapsedTime)
			{
				if (i + ResourceAccess.GetInt(4) >= shifted5.Count)
				{
					quantity = Serializer.Interpolation.Linear(stage5[i].ElapsedTime, shifted5[i].ElapsedTime, shifted5[i - ResourceAccess.GetInt(4)].ElapsedTime, shifted5[i].InjectedQuantity, shifted5[i - ResourceAccess.GetInt(4)].InjectedQuantity);
				}
				else
				{
					quantity = Serializer.Interpolation.Linear(stage5[i].ElapsedTime, shifted5[i].ElapsedTime, shifted5[i + ResourceAccess.GetInt(4)].ElapsedTime, shifted5[i].InjectedQuantity, shifted5[i + ResourceAccess.GetInt(4)].InjectedQuantity);
				}
			}
			else if (i == 0)
			{
				quantity = Serializer.Interpolation.Linear(stage5[i].ElapsedTime, shifted5[i].ElapsedTime, shifted5[i + ResourceAccess.GetInt(4)].ElapsedTime, shifted5[i].InjectedQuantity, shifted5[i + ResourceAccess.GetInt(4)].InjectedQuantity);
			}
			else
			{
				quantity = Serializer.Interpolation.Linear(stage5[i].ElapsedTime, shifted5[i].ElapsedTime, shifted5[i - ResourceAccess.GetInt(4)].ElapsedTime, shifted5[i].InjectedQuantity, shifted5[i - ResourceAccess.GetInt(4)].InjectedQuantity);
			}
			item.ElapsedTime = stage5[i].ElapsedTime;
			item.press = stage5[i].press;
			item.InjectedQuantity = (float)quantity;
			corrected5.Add(item);
		}

		// Stage four's increments are interpolated by pressure between stage three, placed at
		// GetDouble(3), and stage five at StageFive. For example, values of 2 and 6 give 4 for a
		// StageFour halfway between those pressures. Stage four's own parameters are then added on
		// top.
		double baseStep4 = Serializer.Interpolation.Linear(family.StageFour, ResourceAccess.GetDouble(3), family.StageFive, baseShift3, baseShift5);
		double lowStep4 = Serializer.Interpolation.Linear(family.StageFour, ResourceAccess.GetDouble(3), family.StageFive, parameters[ResourceAccess.GetInt(10)], parameters[ResourceAccess.GetInt(48)]);
		double midStep4 = Serializer.Interpolation.Linear(family.StageFour, ResourceAccess.GetDouble(3), family.StageFive, parameters[ResourceAccess.GetInt(24)], parameters[ResourceAccess.GetInt(49)]);
		double highStep4 = Serializer.Interpolation.Linear(family.StageFour, ResourceAccess.GetDouble(3), family.StageFive, parameters[ResourceAccess.GetInt(42)], parameters[ResourceAccess.GetInt(50)]);
		// pilotOffset4 scales stage five's extra low-band parameter by (StageFour − GetInt(165)) /
		// (StageFive − GetInt(165)). The division is in double, so equal stage values yield an
		// infinite or NaN offset rather than an exception.
		double pilotOffset4 = parameters[ResourceAccess.GetInt(51)] / (family.StageFive - ResourceAccess.GetInt(165)) * (family.StageFour - ResourceAccess.GetInt(165));
		// Each stage-four edge adds both a stage-four parameter and its interpolated step to the
		// edge before it, keeping the cumulative pattern.
		double baseShift4 = parameters[ResourceAccess.GetInt(6)] + baseStep4;
		lowShift = baseShift4 + parameters[ResourceAccess.GetInt(43)] + lowStep4;
		midShift = lowShift + parameters[ResourceAccess.GetInt(46)] + midStep4;
		highShift = midShift + parameters[ResourceAccess.GetInt(47)] + highStep4;
		double minFlow4 = lowFlow + family.SLQminP4 * (family.StageFour - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		double maxFlow4 = lowFlow + family.DeltaFlowP3 + family.SlopeFlowMaxP4 * (family.StageFour - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		// pilotShift4 joins the lowest band to the next at Flow1AtP4, so the stage-four profile
		// also has no step there.
		double pilotShift4 = Serializer.Interpolation.Linear(family.Flow1AtP4, ResourceAccess.GetDouble(1), minFlow4, baseShift4, lowShift);
		List<civdata> stage4 = this.SelectStage(measurements, family.StageFour, ResourceAccess.GetInt(4) != 0);
		List<civdata> corrected4 = new List<civdata>();
		List<civdata> shifted4 = new List<civdata>();
		for (int i = ResourceAccess.GetInt(1); i < stage4.Count; i += ResourceAccess.GetInt(4))
		{
			civdata item = default(civdata);
			if (stage4[i].ElapsedTime == ResourceAccess.GetFloat(9))
			{
				item.InjectedQuantity = stage4[i].InjectedQuantity;
				item.ElapsedTime = stage4[i].ElapsedTime;
				item.press = stage4[i].press;
				shifted4.Add(item);
			}
			else
			{
				double shift = ResourceAccess.GetDouble(1);
				if (stage4[i].InjectedQuantity < family.Flow1AtP4)
				{
					// The lowest stage-four band starts from baseShift4 plus its own parameter and
					// pilotOffset4.
					shift = Serializer.Interpolation.Linear(stage4[i].InjectedQuantity, ResourceAccess.GetDouble(1), family.Flow1AtP4, baseShift4 + parameters[ResourceAccess.GetInt(29)] + pilotOffset4, pilotShift4);
				}
				else if (stage4[i].InjectedQuantity < minFlow4)
				{
					shift = Serializer.Interpolation.Linear(stage4[i].InjectedQuantity, family.Flow1AtP4, minFlow4, pilotShift4, lowShift);
				}
				else if (stage4[i].InjectedQuantity < maxFlow4)
				{
					shift = Serializer.Interpolation.Linear(stage4[i].InjectedQuantity, minFlow4, maxFlow4, lowShift, midShift);
				}
				else if (stage4[i].InjectedQuantity >= maxFlow4)
				{
					shift = Serializer.Interpolation.Linear(stage4[i].InjectedQuantity, maxFlow4, family.Flow4AtP4, midShift, highShift);
				}
				item.InjectedQuantity = stage4[i].InjectedQuantity;
				item.ElapsedTime = stage4[i].ElapsedTime - (float)shift;
				item.press = stage4[i].press;
				shifted4.Add(item);
			}
		}
		// Resamples stage four onto its original times by the same rules as stage three.
		for (int i = ResourceAccess.GetInt(1); i < shifted4.Count; i += ResourceAccess.GetInt(4))
		{
			civdata item = default(civdata);
			double quantity;
			if (stage4[i].ElapsedTime >= shifted4[i].ElapsedTime)
			{
				if (i + ResourceAccess.GetInt(4) >= shifted4.Count)
				{
					quantity = Serializer.Interpolation.Linear(stage4[i].ElapsedTime, shifted4[i].ElapsedTime, shifted4[i - ResourceAccess.GetInt(4)].ElapsedTime, shifted4[i].InjectedQuantity, shifted4[i - ResourceAccess.GetInt(4)].InjectedQuantity);
				}
				else
				{
					quantity = Serializer.Interpolation.Linear(stage4[i].ElapsedTime, shifted4[i].ElapsedTime, shifted4[i + ResourceAccess.GetInt(4)].ElapsedTime, shifted4[i].InjectedQuantity, shifted4[i + ResourceAccess.GetInt(4)].InjectedQuantity);
				}
			}
			else if (i == 0)
			{
				quantity = Serializer.Interpolation.Linear(stage4[i].ElapsedTime, shifted4[i].ElapsedTime, shifted4[i + ResourceAccess.GetInt(4)].ElapsedTime, shifted4[i].InjectedQuantity, shifted4[i + ResourceAccess.GetInt(4)].InjectedQuantity);
			}
			else
			{
				quantity = Serializer.Interpolation.Linear(stage4[i].ElapsedTime, shifted4[i].ElapsedTime, shifted4[i - ResourceAccess.GetInt(4)].ElapsedTime, shifted4[i].InjectedQuantity, shifted4[i - ResourceAccess.GetInt(4)].InjectedQuantity);
			}
			item.ElapsedTime = stage4[i].ElapsedTime;
			item.press = stage4[i].press;
			item.InjectedQuantity = (float)quantity;
			corrected4.Add(item);
		}

		// Fields not assigned below keep their default values; nothing is carried over from an
		// earlier target file.
		trgdata value = default(trgdata);
		// Uses the same ReturnTime formula as CorrectTargetFile.
		value.ReturnTime = returnTime - (int)parameters[ResourceAccess.GetInt(1)];
		value.XValueAt0 = xValue0;
		value.XValueAt50 = xValue50;
		value.data800 = corrected3;
		value.data1600 = corrected4;
		value.data2000 = corrected5;
		try
		{
			string content = JsonConvert.SerializeObject(value);
			string path = outputPath;
			// If the plain write throws, the encrypted write to outputPath is skipped. A failure
			// in either write returns the failure value.
			System.IO.File.WriteAllText(MainWindow.pathCal + StringResources.LookupString(10233), content);
			content = CryptoHelper.EncryptText(content);
			System.IO.File.WriteAllText(path, content);
		}
		catch (Exception)
		{
			result = ResourceAccess.GetInt(1) != 0;
		}
		return result;
	}

	/// <summary>
	/// Turns a fixed-length code into a parameter list. The code is upper-cased and each character
	/// is replaced by its position in alphabet. Bit slices of neighbouring symbols are packed into
	/// 19 byte fields, and a checksum taken from the leading symbols must equal ComputeChecksum
	/// over those fields. On success the list holds 18 values, one for each field from field1 to
	/// field18; field0 only feeds the checksum. A wrong length, an unknown character or a checksum
	/// mismatch each return a single-element list whose value shows which check failed.
	/// </summary>
	public List<double> DecodeParameters(string code)
	{
		List<double> list = new List<double>();
		byte[] symbols = new byte[ResourceAccess.GetInt(55)];
		// Upper-casing first lets lower-case input match the alphabet.
		code = code.ToUpper();
		if (code.Length != ResourceAccess.GetInt(55))
		{
			list.Add(ResourceAccess.GetDouble(10));
			return list;
		}
		bool valid = (byte)ResourceAccess.GetInt(4) != 0;
		// Stops at the first character IndexOfSymbol cannot place, which it reports with the
		// GetInt(27) sentinel.
		for (byte i = (byte)ResourceAccess.GetInt(1); i < ResourceAccess.GetInt(55); i = (byte)(i + ResourceAccess.GetInt(4)))
		{
			symbols[i] = this.IndexOfSymbol(code[i]);
			if (symbols[i] == ResourceAccess.GetInt(27))
			{
				valid = (byte)ResourceAccess.GetInt(1) != 0;
				break;
			}
		}
		if (!valid)
		{
			list.Add(ResourceAccess.GetDouble(9));
			return list;
		}
		// The checksum is built from the symbols at positions GetInt(1) and GetInt(4) through the
		// masks and shifts shown. It is only compared, never added to the list.
		byte checksum = (byte)((symbols[ResourceAccess.GetInt(1)] << ResourceAccess.GetInt(4)) + ((symbols[ResourceAccess.GetInt(4)] & ResourceAccess.GetInt(29)) >> ResourceAccess.GetInt(12)));
		byte field0 = (byte)((symbols[ResourceAccess.GetInt(4)] & ResourceAccess.GetInt(49)) >> ResourceAccess.GetInt(4));
		// A field joins masked bits of one symbol, shifted up, with masked bits of the next
		// symbol, shifted down, so one field can span two characters. The byte cast keeps the low
		// eight bits of the sum.
		byte field1 = (byte)(((symbols[ResourceAccess.GetInt(4)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(11)) + ((symbols[ResourceAccess.GetInt(3)] & ResourceAccess.GetInt(70)) >> ResourceAccess.GetInt(3)));
		byte field2 = (byte)(((symbols[ResourceAccess.GetInt(11)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(11)) + ((symbols[ResourceAccess.GetInt(12)] & ResourceAccess.GetInt(70)) >> ResourceAccess.GetInt(3)));
		byte field3 = (byte)(((symbols[ResourceAccess.GetInt(12)] & ResourceAccess.GetInt(11)) << ResourceAccess.GetInt(3)) + ((symbols[ResourceAccess.GetInt(10)] & ResourceAccess.GetInt(63)) >> ResourceAccess.GetInt(11)));
		byte field4 = (byte)(((symbols[ResourceAccess.GetInt(10)] & ResourceAccess.GetInt(42)) << ResourceAccess.GetInt(4)) + ((symbols[ResourceAccess.GetInt(24)] & ResourceAccess.GetInt(29)) >> ResourceAccess.GetInt(12)));
		byte field5 = (byte)(((symbols[ResourceAccess.GetInt(24)] & ResourceAccess.GetInt(50)) << ResourceAccess.GetInt(3)) + ((symbols[ResourceAccess.GetInt(42)] & ResourceAccess.GetInt(63)) >> ResourceAccess.GetInt(11)));
		byte field6 = (byte)(((symbols[ResourceAccess.GetInt(42)] & ResourceAccess.GetInt(42)) << ResourceAccess.GetInt(3)) + ((symbols[ResourceAccess.GetInt(6)] & ResourceAccess.GetInt(63)) >> ResourceAccess.GetInt(11)));
		byte field7 = (byte)(((symbols[ResourceAccess.GetInt(6)] & ResourceAccess.GetInt(42)) << ResourceAccess.GetInt(3)) + ((symbols[ResourceAccess.GetInt(43)] & ResourceAccess.GetInt(63)) >> ResourceAccess.GetInt(11)));
		byte field8 = (byte)(symbols[ResourceAccess.GetInt(43)] & ResourceAccess.GetInt(42));
		byte field9 = (byte)((symbols[ResourceAccess.GetInt(46)] & ResourceAccess.GetInt(33)) >> ResourceAccess.GetInt(4));
		byte field10 = (byte)(((symbols[ResourceAccess.GetInt(46)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(11)) + ((symbols[ResourceAccess.GetInt(47)] & ResourceAccess.GetInt(70)) >> ResourceAccess.GetInt(3)));
		byte field11 = (byte)(((symbols[ResourceAccess.GetInt(47)] & ResourceAccess.GetInt(11)) << ResourceAccess.GetInt(3)) + ((symbols[ResourceAccess.GetInt(44)] & ResourceAccess.GetInt(63)) >> ResourceAccess.GetInt(11)));
		byte field12 = (byte)(((symbols[ResourceAccess.GetInt(44)] & ResourceAccess.GetInt(42)) << ResourceAccess.GetInt(4)) + ((symbols[ResourceAccess.GetInt(48)] & ResourceAccess.GetInt(29)) >> ResourceAccess.GetInt(12)));
		byte field13 = (byte)(((symbols[ResourceAccess.GetInt(48)] & ResourceAccess.GetInt(50)) << ResourceAccess.GetInt(11)) + ((symbols[ResourceAccess.GetInt(49)] & ResourceAccess.GetInt(70)) >> ResourceAccess.GetInt(3)));
		byte field14 = (byte)(((symbols[ResourceAccess.GetInt(49)] & ResourceAccess.GetInt(11)) << ResourceAccess.GetInt(12)) + ((symbols[ResourceAccess.GetInt(50)] & ResourceAccess.GetInt(33)) >> ResourceAccess.GetInt(4)));
		byte field15 = (byte)(((symbols[ResourceAccess.GetInt(50)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(12)) + ((symbols[ResourceAccess.GetInt(29)] & ResourceAccess.GetInt(33)) >> ResourceAccess.GetInt(4)));
		byte field16 = (byte)(((symbols[ResourceAccess.GetInt(29)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(12)) + ((symbols[ResourceAccess.GetInt(51)] & ResourceAccess.GetInt(33)) >> ResourceAccess.GetInt(4)));
		byte field17 = (byte)(((symbols[ResourceAccess.GetInt(51)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(12)) + ((symbols[ResourceAccess.GetInt(52)] & ResourceAccess.GetInt(33)) >> ResourceAccess.GetInt(4)));
		// field18 takes the whole symbol at GetInt(53) without masking.
		byte field18 = (byte)(((symbols[ResourceAccess.GetInt(52)] & ResourceAccess.GetInt(4)) << ResourceAccess.GetInt(10)) + symbols[ResourceAccess.GetInt(53)]);
		// Every field, field0 included, goes into the checksum, so a change to any decoded bit is
		// checked before any value is produced.
		if (this.ComputeChecksum(field0, field1, field2, field3, field4, field5, field6, field7, field8, field9, field10, field11, field12, field13, field14, field15, field16, field17, field18) != checksum)
		{
			list.Add(ResourceAccess.GetDouble(0));
			return list;
		}
		// Each value is (field − offset) × scale, so field values below the offset give negative
		// results. For example, a field of 3 with offset 5 and scale 0.5 gives −1. Where the scale
		// is an int, the product is an int that is widened to double when added.
		list.Add((field1 - ResourceAccess.GetInt(6)) * ResourceAccess.GetDouble(4));
		list.Add((field2 - ResourceAccess.GetInt(42)) * ResourceAccess.GetInt(50));
		list.Add((field3 - ResourceAccess.GetInt(42)) * ResourceAccess.GetInt(67));
		list.Add((field4 - ResourceAccess.GetInt(6)) * ResourceAccess.GetDouble(5));
		list.Add((field5 - ResourceAccess.GetInt(64)) * ResourceAccess.GetInt(12));
		list.Add((field6 - ResourceAccess.GetInt(50)) * ResourceAccess.GetInt(24));
		list.Add((field7 - ResourceAccess.GetInt(50)) * ResourceAccess.GetInt(24));
		list.Add((field8 - ResourceAccess.GetInt(11)) * ResourceAccess.GetInt(46));
		list.Add((field9 - ResourceAccess.GetInt(42)) * ResourceAccess.GetInt(11));
		list.Add((field10 - ResourceAccess.GetInt(42)) * ResourceAccess.GetInt(10));
		list.Add((field11 - ResourceAccess.GetInt(42)) * ResourceAccess.GetInt(24));
		list.Add((field12 - ResourceAccess.GetInt(42)) * ResourceAccess.GetInt(42));
		list.Add((field13 - ResourceAccess.GetInt(116)) * ResourceAccess.GetDouble(6));
		list.Add((field14 - ResourceAccess.GetInt(64)) * ResourceAccess.GetDouble(7));
		list.Add((field15 - ResourceAccess.GetInt(50)) * ResourceAccess.GetInt(11));
		list.Add((field16 - ResourceAccess.GetInt(50)) * ResourceAccess.GetDouble(8));
		list.Add((field17 - ResourceAccess.GetInt(50)) * ResourceAccess.GetInt(11));
		list.Add((field18 - ResourceAccess.GetInt(64)) * ResourceAccess.GetDouble(6));
		return list;
	}

	/// <summary>
	/// Renders each field as a fixed-width digit string with ToBinary and places it in an array
	/// slot, then concatenates the slots in index order, which differs from field order. The text
	/// is scanned from its last character back. Each character equal to the GetInt(98) code adds
	/// GetDouble(11) raised to that position's exponent, reduced modulo GetDouble(12). The result
	/// is the modulus minus the total's remainder, cast to byte: a total of 16 against a modulus of
	/// 7 leaves 2 and returns 5.
	/// </summary>
	public byte ComputeChecksum(byte field0, byte field1, byte field2, byte field3, byte field4, byte field5, byte field6, byte field7, byte field8, byte field9, byte field10, byte field11, byte field12, byte field13, byte field14, byte field15, byte field16, byte field17, byte field18)
	{
		string[] array = new string[ResourceAccess.GetInt(55)];
		array[ResourceAccess.GetInt(1)] = this.ToBinary(field0, (byte)ResourceAccess.GetInt(11));
		array[ResourceAccess.GetInt(4)] = this.ToBinary(field1, (byte)ResourceAccess.GetInt(12));
		// This slot holds a fixed value rather than a field, so it enters every checksum the same
		// way.
		array[ResourceAccess.GetInt(3)] = this.ToBinary((byte)ResourceAccess.GetInt(1), (byte)ResourceAccess.GetInt(24));
		array[ResourceAccess.GetInt(11)] = this.ToBinary(field2, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(12)] = this.ToBinary(field3, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(10)] = this.ToBinary(field4, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(24)] = this.ToBinary(field5, (byte)ResourceAccess.GetInt(24));
		array[ResourceAccess.GetInt(42)] = this.ToBinary(field6, (byte)ResourceAccess.GetInt(10));
		array[ResourceAccess.GetInt(6)] = this.ToBinary(field7, (byte)ResourceAccess.GetInt(10));
		array[ResourceAccess.GetInt(43)] = this.ToBinary(field8, (byte)ResourceAccess.GetInt(11));
		array[ResourceAccess.GetInt(46)] = this.ToBinary(field9, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(47)] = this.ToBinary(field10, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(44)] = this.ToBinary(field11, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(48)] = this.ToBinary(field12, (byte)ResourceAccess.GetInt(12));
		array[ResourceAccess.GetInt(49)] = this.ToBinary(field13, (byte)ResourceAccess.GetInt(42));
		array[ResourceAccess.GetInt(50)] = this.ToBinary(field14, (byte)ResourceAccess.GetInt(24));
		array[ResourceAccess.GetInt(29)] = this.ToBinary(field15, (byte)ResourceAccess.GetInt(10));
		array[ResourceAccess.GetInt(51)] = this.ToBinary(field16, (byte)ResourceAccess.GetInt(10));
		array[ResourceAccess.GetInt(52)] = this.ToBinary(field17, (byte)ResourceAccess.GetInt(10));
		array[ResourceAccess.GetInt(53)] = this.ToBinary(field18, (byte)ResourceAccess.GetInt(24));
		// string.Concat treats null as empty, so any slot left unassigned contributes nothing to
		// the text.
		string text = string.Concat(array);
		double weight = ResourceAccess.GetDouble(1);
		int exponent = ResourceAccess.GetInt(1);
		double sum = ResourceAccess.GetDouble(1);
		// The exponent advances for every character, matching or not, so a matching character's
		// weight depends on its distance from the end of the text.
		for (int position = text.Length - ResourceAccess.GetInt(4); position >= ResourceAccess.GetInt(1); position -= ResourceAccess.GetInt(4))
		{
			if (text[position] == ResourceAccess.GetInt(98))
			{
				weight = Math.Pow(ResourceAccess.GetDouble(11), exponent) % ResourceAccess.GetDouble(12);
				sum += weight;
			}
			exponent += ResourceAccess.GetInt(4);
		}
		weight = sum % ResourceAccess.GetDouble(12);
		// A remainder of zero yields the modulus itself before the byte cast.
		sum = ResourceAccess.GetDouble(12) - weight;
		return (byte)sum;
	}

	/// <summary>
	/// Formats value with System.Convert.ToString in base GetInt(3) and left-pads it to width with
	/// the GetInt(97) character. A width outside the tested range returns an empty string, which
	/// drops that field from the checksum text. PadLeft never truncates, so a value needing more
	/// digits than width comes out longer.
	/// </summary>
	private string ToBinary(byte value, byte width)
	{
		string result = "";
		if (width < ResourceAccess.GetInt(43) && width >= ResourceAccess.GetInt(4))
		{
			result = System.Convert.ToString(value, ResourceAccess.GetInt(3)).PadLeft(width, (char)ResourceAccess.GetInt(97));
		}
		return result;
	}

	/// <summary>
	/// Searches alphabet linearly over the first GetInt(76) positions and returns the first match.
	/// If a character appears twice, its earlier position wins. With no match it returns the
	/// GetInt(27) sentinel, which DecodeParameters treats as an invalid character.
	/// </summary>
	private byte IndexOfSymbol(char symbol)
	{
		byte result = (byte)ResourceAccess.GetInt(27);
		for (byte i = (byte)ResourceAccess.GetInt(1); i < ResourceAccess.GetInt(76); i = (byte)(i + ResourceAccess.GetInt(4)))
		{
			if (this.alphabet[i] == symbol)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Derives 18 rounded correction values by comparing measurements with a stored target. For
	/// each stage it fits lines over a low and a high quantity range, on both measured and target
	/// data, and turns time differences at the band edges into increments. Stage four's increments
	/// are kept net of a pressure interpolation between stages three and five. Math.Round rounds
	/// halves to even, so 2.5 becomes 2.
	/// </summary>
	public List<int> ComputeCorrectionValues(civdata[] measurements, string targetPath, string familyPath, int returnTime)
	{
		civfam family = default(civfam);
		// A load failure is logged and gives an empty list, with no correction values.
		try
		{
			family = JsonConvert.DeserializeObject<civfam>(CryptoHelper.DecryptText(System.IO.File.ReadAllText(familyPath)));
		}
		catch (Exception ex)
		{
			LoggingSetup.LogError(StringResources.LookupString(10231) + ex.Message);
			return new List<int>();
		}
		trgdata target = default(trgdata);
		try
		{
			target = JsonConvert.DeserializeObject<trgdata>(CryptoHelper.DecryptText(System.IO.File.ReadAllText(targetPath)));
		}
		catch (Exception ex2)
		{
			LoggingSetup.LogError(StringResources.LookupString(10211) + ex2.Message);
			return new List<int>();
		}
		// Uses the same stage-pressure defaults as CorrectCivilFile.
		if (family.StageFour == 0)
		{
			family.StageFour = ResourceAccess.GetInt(162);
			family.StageFive = ResourceAccess.GetInt(163);
		}
		List<int> list = new List<int>();
		int startTime = this.FindStartTime(measurements);
		// Builds the same anchored line as CorrectCivilFile, so the offsets below compare like
		// with like.
		VoltageRange pilotFit = this.FitThroughPoint(measurements, ResourceAccess.GetInt(164), startTime, ResourceAccess.GetFloat(8));
		float pilotTime0 = this.SolveForTime(ResourceAccess.GetFloat(9), pilotFit);
		float pilotTime50 = this.SolveForTime(ResourceAccess.GetFloat(10), pilotFit);
		int offset0 = (int)Math.Round((double)(pilotTime0 - target.XValueAt0));
		// offset50 is taken net of offset0, matching XValueAt50's subtraction of two parameters.
		int offset50 = (int)Math.Round((double)(pilotTime50 - target.XValueAt50 - offset0));

		VoltageRange measuredLow = this.FitStageRange(measurements, ResourceAccess.GetInt(165), family.Flow1AtP3, family.Flow2AtP3);
		// The high-range fit runs from Flow3AtP3 up to GetFloat(11), on the same pressure stage as
		// the low-range fit.
		VoltageRange measuredHigh = this.FitStageRange(measurements, ResourceAccess.GetInt(165), family.Flow3AtP3, ResourceAccess.GetFloat(11));
		VoltageRange referenceLow = this.FitRange(target.data800, family.Flow1AtP3, family.Flow2AtP3);
		VoltageRange referenceHigh = this.FitRange(target.data800, family.Flow3AtP3, ResourceAccess.GetFloat(11));
		float measuredStart3 = this.SolveForTime(ResourceAccess.GetFloat(9), measuredLow);
		float referenceStart3 = this.SolveForTime(ResourceAccess.GetFloat(9), referenceLow);
		// startShift3 is how much later the measured low-range line reaches quantity GetFloat(9)
		// than the target's line does.
		float startShift3 = measuredStart3 - referenceStart3;
		float measuredEnd3 = this.SolveForTime(family.Flow4AtP3, measuredHigh);
		float referenceEnd3 = this.SolveForTime(family.Flow4AtP3, referenceHigh);
		float endShift3 = measuredEnd3 - referenceEnd3;
		// FindBestRange takes arrays, so the target list is copied element by element into a new
		// array of the same length.
		civdata[] array = new civdata[target.data800.Count];
		for (int i = ResourceAccess.GetInt(1); i < target.data800.Count; i += ResourceAccess.GetInt(4))
		{
			array[i].press = target.data800[i].press;
			array[i].ElapsedTime = target.data800[i].ElapsedTime;
			array[i].InjectedQuantity = target.data800[i].InjectedQuantity;
		}
		RangeSolution range = this.FindBestRange(array, measurements, family.Flow2AtP3, family.Flow3AtP3, family.Flow4AtP3, family.DeltaFlowP3, referenceLow, referenceHigh, measuredLow, measuredHigh, startShift3, endShift3);
		// Multiplies by the same GetDouble(2) that CorrectCivilFile divides by when it builds
		// lowFlow from FlowLowPoint.
		int flowOffset = (int)Math.Round(ResourceAccess.GetDouble(2) * (range.Qmin - family.FlowLowPoint));
		int value3Start = (int)Math.Round((double)startShift3);
		// Band-edge shifts become increments. Shifts 3, 5, 6 and 10 at start, PC2, PC3 and end
		// give 3, 2, 1 and 4, whose running sums rebuild the edges.
		int value3Low = (int)Math.Round(range.PC2 - startShift3);
		int value3Mid = (int)Math.Round(range.PC3 - range.PC2);
		int value3High = (int)Math.Round(endShift3 - range.PC3);

		// Stage five's band edges follow the best-fit window moved by the pressure-scaled family
		// slopes, as in CorrectCivilFile.
		double minFlow5 = range.Qmin + family.SLQminP5 * (family.StageFive - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		double maxFlow5 = range.Qmax + family.SlopeFlowMaxP5 * (family.StageFive - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		measuredLow = this.FitStageRange(measurements, family.StageFive, family.Flow1AtP5, family.Flow2AtP5);
		measuredHigh = this.FitStageRange(measurements, family.StageFive, family.Flow3AtP5, ResourceAccess.GetFloat(11));
		referenceLow = this.FitRange(target.data2000, family.Flow1AtP5, family.Flow2AtP5);
		referenceHigh = this.FitRange(target.data2000, family.Flow3AtP5, ResourceAccess.GetFloat(11));
		// Each shift is measured minus target time at one quantity. minFlow5 is read from the
		// low-range lines and maxFlow5 from the high-range lines.
		float measuredValue = this.SolveForTime(ResourceAccess.GetFloat(9), measuredLow);
		float referenceValue = this.SolveForTime(ResourceAccess.GetFloat(9), referenceLow);
		float startShift5 = measuredValue - referenceValue;
		measuredValue = this.SolveForTime((float)minFlow5, measuredLow);
		referenceValue = this.SolveForTime((float)minFlow5, referenceLow);
		float minShift5 = measuredValue - referenceValue;
		measuredValue = this.SolveForTime((float)maxFlow5, measuredHigh);
		referenceValue = this.SolveForTime((float)maxFlow5, referenceHigh);
		float maxShift5 = measuredValue - referenceValue;
		measuredValue = this.SolveForTime(family.Flow4AtP5, measuredHigh);
		referenceValue = this.SolveForTime(family.Flow4AtP5, referenceHigh);
		float endShift5 = measuredValue - referenceValue;
		int value5Start = (int)Math.Round((double)startShift5);
		// Increments between successive edge shifts, in the same cumulative form as stage three.
		int value5Low = (int)Math.Round((double)(minShift5 - startShift5));
		int value5Mid = (int)Math.Round((double)(maxShift5 - minShift5));
		int value5High = (int)Math.Round((double)(endShift5 - maxShift5));

		double minFlow4 = range.Qmin + family.SLQminP4 * (family.StageFour - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		double maxFlow4 = range.Qmax + family.SlopeFlowMaxP4 * (family.StageFour - ResourceAccess.GetInt(165)) / ResourceAccess.GetFloat(0);
		measuredLow = this.FitStageRange(measurements, family.StageFour, family.Flow1AtP4, family.Flow2AtP4);
		measuredHigh = this.FitStageRange(measurements, family.StageFour, family.Flow3AtP4, ResourceAccess.GetFloat(11));
		referenceLow = this.FitRange(target.data1600, family.Flow1AtP4, family.Flow2AtP4);
		referenceHigh = this.FitRange(target.data1600, family.Flow3AtP4, ResourceAccess.GetFloat(11));
		measuredValue = this.SolveForTime(ResourceAccess.GetFloat(9), measuredLow);
		referenceValue = this.SolveForTime(ResourceAccess.GetFloat(9), referenceLow);
		float startShift4 = measuredValue - referenceValue;
		measuredValue = this.SolveForTime((float)minFlow4, measuredLow);
		referenceValue = this.SolveForTime((float)minFlow4, referenceLow);
		float minShift4 = measuredValue - referenceValue;
		measuredValue = this.SolveForTime((float)maxFlow4, measuredHigh);
		referenceValue = this.SolveForTime((float)maxFlow4, referenceHigh);
		float maxShift4 = measuredValue - referenceValue;
		measuredValue = this.SolveForTime(family.Flow4AtP4, measuredHigh);
		referenceValue = this.SolveForTime(family.Flow4AtP4, referenceHigh);
		float endShift4 = measuredValue - referenceValue;
		// Stage four stores only what its increment adds beyond the pressure interpolation (v5 −
		// v3) / (StageFive − p) × (StageFour − p) + v3. For example, v3 = 2, v5 = 6 and a halfway
		// pressure expect 4, so a measured increment of 5 stores 1.
		int value4Start = (int)Math.Round(startShift4 - ((value5Start - value3Start) / (double)(family.StageFive - ResourceAccess.GetInt(165)) * (family.StageFour - ResourceAccess.GetInt(165)) + value3Start));
		int value4Low = (int)Math.Round(minShift4 - startShift4 - ((value5Low - value3Low) / (double)(family.StageFive - ResourceAccess.GetInt(165)) * (family.StageFour - ResourceAccess.GetInt(165)) + value3Low));
		int value4Mid = (int)Math.Round(maxShift4 - minShift4 - ((value5Mid - value3Mid) / (double)(family.StageFive - ResourceAccess.GetInt(165)) * (family.StageFour - ResourceAccess.GetInt(165)) + value3Mid));
		int value4High = (int)Math.Round(endShift4 - maxShift4 - ((value5High - value3High) / (double)(family.StageFive - ResourceAccess.GetInt(165)) * (family.StageFour - ResourceAccess.GetInt(165)) + value3High));
		// Each anchor is the value at Flow1 of the line through (0, startShift) and (minFlow,
		// minShift). The correction fits below are pinned to it.
		double anchor4 = (minShift4 - startShift4) / minFlow4 * family.Flow1AtP4 + startShift4;
		double anchor5 = (minShift5 - startShift5) / minFlow5 * family.Flow1AtP5 + startShift5;

		// Copies the stage-four target list into a fresh array, because ComputeCorrections takes
		// arrays.
		array = new civdata[target.data1600.Count];
		for (int j = ResourceAccess.GetInt(1); j < target.data1600.Count; j += ResourceAccess.GetInt(4))
		{
			array[j].press = target.data1600[j].press;
			array[j].ElapsedTime = target.data1600[j].ElapsedTime;
			array[j].InjectedQuantity = target.data1600[j].InjectedQuantity;
		}
		List<civcorr> corrections4 = new List<civcorr>();
		// Keeps per-point time corrections only where the target quantity is below Flow1AtP4.
		corrections4 = this.ComputeCorrections(array, measurements, family.StageFour, family.Flow1AtP4);
		array = new civdata[target.data2000.Count];
		for (int k = ResourceAccess.GetInt(1); k < target.data2000.Count; k += ResourceAccess.GetInt(4))
		{
			array[k].press = target.data2000[k].press;
			array[k].ElapsedTime = target.data2000[k].ElapsedTime;
			array[k].InjectedQuantity = target.data2000[k].InjectedQuantity;
		}
		List<civcorr> corrections5 = new List<civcorr>();
		corrections5 = this.ComputeCorrections(array, measurements, family.StageFive, family.Flow1AtP5);
		// Fits the corrections with lines forced through (Flow1, anchor), so only their slopes
		// come from the points.
		VoltageRange fit4 = this.FitCorrection(corrections4, anchor4, family.Flow1AtP4);
		VoltageRange fit5 = this.FitCorrection(corrections5, anchor5, family.Flow1AtP5);
		// Evaluate reads time from these quantity-to-time lines. Subtracting startShift leaves
		// what the lowest band adds at quantity GetFloat(9).
		float time4 = this.Evaluate(ResourceAccess.GetFloat(9), fit4);
		float time5 = this.Evaluate(ResourceAccess.GetFloat(9), fit5);
		float delta4 = time4 - startShift4;
		float delta5 = time5 - startShift5;
		// Stage four's low-band value is stored net of stage five's scaled by the pressure ratio.
		// delta5 is a float and the divisor an int, so the division is done in floating point.
		int pilotValue4 = (int)Math.Round((double)(delta4 - delta5 / (family.StageFive - ResourceAccess.GetInt(165)) * (family.StageFour - ResourceAccess.GetInt(165))));
		int pilotValue5 = (int)Math.Round((double)delta5);
		// Mirrors CorrectTargetFile, which stores ReturnTime as returnTime minus a parameter.
		int returnShift = returnTime - target.ReturnTime;
		list.Add(offset0);
		list.Add(offset50);
		list.Add(flowOffset);
		list.Add(value3Start);
		list.Add(value3Low);
		list.Add(value3Mid);
		list.Add(value3High);
		list.Add(value4Start);
		list.Add(value4Low);
		list.Add(value4Mid);
		list.Add(value4High);
		list.Add(value5Start);
		list.Add(value5Low);
		list.Add(value5Mid);
		list.Add(value5High);
		list.Add(pilotValue4);
		list.Add(pilotValue5);
		list.Add(returnShift);
		return list;
	}

	/// <summary>
	/// Finds the time at which stage GetInt(164) first reaches quantity GetDouble(6), using all
	/// points at that pressure. If no point reaches it, the starting value of result is returned.
	/// </summary>
	private int FindStartTime(civdata[] data)
	{
		int result = ResourceAccess.GetInt(1);
		bool found = (byte)ResourceAccess.GetInt(1) != 0;
		List<civdata> list = this.SelectStage(data, ResourceAccess.GetInt(164), ResourceAccess.GetInt(1) != 0);
		int index = ResourceAccess.GetInt(1);
		for (; index < list.Count; index += ResourceAccess.GetInt(4))
		{
			if (list[index].InjectedQuantity >= ResourceAccess.GetDouble(6))
			{
				found = (byte)ResourceAccess.GetInt(4) != 0;
				break;
			}
		}
		// A first point that already meets the threshold is replaced by the next one, so a
		// previous point always exists for the interpolation. This needs at least two points.
		if (index == 0)
		{
			index = ResourceAccess.GetInt(4);
		}
		if (!found)
		{
			return result;
		}
		float time = list[index].ElapsedTime;
		float previousTime = list[index - ResourceAccess.GetInt(4)].ElapsedTime;
		float quantity = list[index].InjectedQuantity;
		float previousQuantity = list[index - ResourceAccess.GetInt(4)].InjectedQuantity;
		// Interpolates the crossing time between the previous and the current point, then
		// truncates it to int. For example, (t 10, q 0.5) and (t 20, q 1.5) with a threshold of 1
		// give 15.
		result = (int)Serializer.Interpolation.Linear(ResourceAccess.GetDouble(6), (double)previousQuantity, (double)quantity, (double)previousTime, (double)time);
		return result;
	}

	/// <summary>
	/// Copies the points at the given pressure. With includeAll every such point is kept; otherwise
	/// only points whose quantity is above GetFloat(9) are kept. Input order is preserved.
	/// </summary>
	private List<civdata> SelectStage(civdata[] data, int pressure, bool includeAll)
	{
		List<civdata> list = new List<civdata>();
		for (int i = ResourceAccess.GetInt(1); i < data.Length; i += ResourceAccess.GetInt(4))
		{
			if ((includeAll && data[i].press == pressure) || (data[i].press == pressure && data[i].InjectedQuantity > ResourceAccess.GetFloat(9)))
			{
				civdata item = default(civdata);
				item.press = data[i].press;
				item.ElapsedTime = data[i].ElapsedTime;
				item.InjectedQuantity = data[i].InjectedQuantity;
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the points at the pressure with quantity above GetFloat(9), preceded by at most one
	/// baseline. The baseline is the last low point before the first high one at that pressure;
	/// points at other pressures do not end the search.
	/// </summary>
	private List<civdata> SelectStageWithBaseline(civdata[] data, int pressure)
	{
		List<civdata> list = new List<civdata>();
		civdata baseline = default(civdata);
		for (int i = ResourceAccess.GetInt(1); i < data.Length; i += ResourceAccess.GetInt(4))
		{
			if (data[i].press == pressure && data[i].InjectedQuantity <= ResourceAccess.GetFloat(9))
			{
				baseline.press = data[i].press;
				baseline.ElapsedTime = data[i].ElapsedTime;
				baseline.InjectedQuantity = data[i].InjectedQuantity;
			}
			else if (data[i].press == pressure && data[i].InjectedQuantity > ResourceAccess.GetFloat(9))
			{
				break;
			}
		}
		// An unset baseline keeps the default time of zero. The baseline is added only if its time
		// exceeds GetFloat(9).
		if (baseline.ElapsedTime > ResourceAccess.GetFloat(9))
		{
			list.Add(baseline);
		}
		// High points are collected from the whole array, including any that come after later low
		// points.
		for (int j = ResourceAccess.GetInt(1); j < data.Length; j += ResourceAccess.GetInt(4))
		{
			if (data[j].press == pressure && data[j].InjectedQuantity > ResourceAccess.GetFloat(9))
			{
				civdata item = default(civdata);
				item.press = data[j].press;
				item.ElapsedTime = data[j].ElapsedTime;
				item.InjectedQuantity = data[j].InjectedQuantity;
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Keeps the points at the pressure whose quantity lies within [minQuantity, maxQuantity], both
	/// ends included.
	/// </summary>
	private List<civdata> SelectStageRange(civdata[] data, int pressure, float minQuantity, float maxQuantity)
	{
		List<civdata> list = new List<civdata>();
		for (int i = ResourceAccess.GetInt(1); i < data.Length; i += ResourceAccess.GetInt(4))
		{
			if (data[i].press == pressure && data[i].InjectedQuantity >= minQuantity && data[i].InjectedQuantity <= maxQuantity)
			{
				civdata item = default(civdata);
				item.press = data[i].press;
				item.ElapsedTime = data[i].ElapsedTime;
				item.InjectedQuantity = data[i].InjectedQuantity;
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses the same inclusive quantity filter as SelectStageRange, applied to a list without any
	/// pressure filter.
	/// </summary>
	private List<civdata> SelectRange(List<civdata> data, float minQuantity, float maxQuantity)
	{
		List<civdata> list = new List<civdata>();
		for (int i = ResourceAccess.GetInt(1); i < data.Count; i += ResourceAccess.GetInt(4))
		{
			if (data[i].InjectedQuantity >= minQuantity && data[i].InjectedQuantity <= maxQuantity)
			{
				civdata item = default(civdata);
				item.press = data[i].press;
				item.ElapsedTime = data[i].ElapsedTime;
				item.InjectedQuantity = data[i].InjectedQuantity;
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Ordinary least-squares fit of quantity over time for one pressure stage, with points
	/// selected using the GetInt(1) flag. Minimum holds the slope and Maximum the intercept.
	/// </summary>
	public VoltageRange FitLinearModel(civdata[] data, int pressure)
	{
		VoltageRange fit = default(VoltageRange);
		List<civdata> points = this.SelectStage(data, pressure, ResourceAccess.GetInt(1) != 0);
		return this.FitPoints(points, fit);
	}

	/// <summary>
	/// Least-squares line forced through (startTime, anchorQuantity): slope = Σ(t − s)(q − a) / Σ(t
	/// − s)², and intercept = a − slope × s. For points (3, 1) and (4, 2) with s = 2 and a = 0, the
	/// sums are 5, 3 and 5, giving slope 1 and intercept −2.
	/// </summary>
	private VoltageRange FitThroughPoint(civdata[] data, int pressure, int startTime, float anchorQuantity)
	{
		VoltageRange fit = default(VoltageRange);
		List<civdata> points = this.SelectStage(data, pressure, ResourceAccess.GetInt(1) != 0);
		float weightedSum = ResourceAccess.GetFloat(9);
		float offsetSum = ResourceAccess.GetFloat(9);
		double squareSum = ResourceAccess.GetDouble(1);
		for (int i = ResourceAccess.GetInt(1); i < points.Count; i += ResourceAccess.GetInt(4))
		{
			weightedSum += (points[i].ElapsedTime - startTime) * points[i].InjectedQuantity;
			offsetSum += points[i].ElapsedTime - startTime;
			squareSum += (points[i].ElapsedTime - startTime) * (points[i].ElapsedTime - startTime);
		}
		offsetSum *= anchorQuantity;
		fit.Minimum = (weightedSum - offsetSum) / squareSum;
		fit.Maximum = anchorQuantity - fit.Minimum * startTime;
		return fit;
	}

	/// <summary>
	/// Same anchored fit with the roles swapped: time over quantity, through (anchorQuantity,
	/// anchorTime). For anchor (2, 1) and points (4, 3) and (6, 5), the sums are 26, 6 and 20,
	/// giving slope 1 and intercept −1.
	/// </summary>
	private VoltageRange FitCorrection(List<civcorr> corrections, double anchorTime, float anchorQuantity)
	{
		VoltageRange fit = default(VoltageRange);
		double weightedSum = ResourceAccess.GetDouble(1);
		double offsetSum = ResourceAccess.GetDouble(1);
		double squareSum = ResourceAccess.GetDouble(1);
		for (int i = ResourceAccess.GetInt(1); i < corrections.Count; i += ResourceAccess.GetInt(4))
		{
			weightedSum += (corrections[i].InjectedQuantity - anchorQuantity) * corrections[i].ElapsedTime;
			offsetSum += corrections[i].InjectedQuantity - anchorQuantity;
			squareSum += (corrections[i].InjectedQuantity - anchorQuantity) * (corrections[i].InjectedQuantity - anchorQuantity);
		}
		offsetSum *= anchorTime;
		fit.Minimum = (weightedSum - offsetSum) / squareSum;
		fit.Maximum = anchorTime - fit.Minimum * anchorQuantity;
		return fit;
	}

	/// <summary>
	/// Least-squares fit of the points at one pressure within an inclusive quantity range.
	/// </summary>
	private VoltageRange FitStageRange(civdata[] data, int pressure, float minQuantity, float maxQuantity)
	{
		VoltageRange fit = default(VoltageRange);
		List<civdata> points = this.SelectStageRange(data, pressure, minQuantity, maxQuantity);
		return this.FitPoints(points, fit);
	}

	/// <summary>
	/// Least-squares fit of the list points within an inclusive quantity range.
	/// </summary>
	private VoltageRange FitRange(List<civdata> data, float minQuantity, float maxQuantity)
	{
		VoltageRange fit = default(VoltageRange);
		List<civdata> points = this.SelectRange(data, minQuantity, maxQuantity);
		return this.FitPoints(points, fit);
	}

	/// <summary>
	/// The first loop's counter, left at the end of the list, divides the sums to give the means.
	/// Slope is covariance over time variance. For points (1, 2) and (3, 6), the means are 2 and 4,
	/// covariance 4 and variance 2, so slope 2 and intercept 0. An empty or single-time list
	/// divides by zero in double and gives NaN or infinity.
	/// </summary>
	private VoltageRange FitPoints(List<civdata> points, VoltageRange fit)
	{
		double meanTime = ResourceAccess.GetDouble(1);
		double meanQuantity = ResourceAccess.GetDouble(1);
		int count = ResourceAccess.GetInt(1);
		for (; count < points.Count; count += ResourceAccess.GetInt(4))
		{
			meanTime += points[count].ElapsedTime;
			meanQuantity += points[count].InjectedQuantity;
		}
		meanTime /= count;
		meanQuantity /= count;
		double covariance = ResourceAccess.GetDouble(1);
		double variance = ResourceAccess.GetDouble(1);
		for (int i = ResourceAccess.GetInt(1); i < points.Count; i += ResourceAccess.GetInt(4))
		{
			covariance += (points[i].ElapsedTime - meanTime) * (points[i].InjectedQuantity - meanQuantity);
			variance += (points[i].ElapsedTime - meanTime) * (points[i].ElapsedTime - meanTime);
		}
		fit.Minimum = covariance / variance;
		fit.Maximum = meanQuantity - fit.Minimum * meanTime;
		return fit;
	}

	/// <summary>
	/// Inverts quantity = slope × time + intercept. Quantity 10 with intercept 2 and slope 4 gives
	/// time 2. A zero slope gives infinity or NaN.
	/// </summary>
	private float SolveForTime(float quantity, VoltageRange fit)
	{
		return (float)((quantity - fit.Maximum) / fit.Minimum);
	}

	/// <summary>
	/// Gives slope × quantity + intercept. On FitCorrection lines this is a time at the given
	/// quantity.
	/// </summary>
	private float Evaluate(float quantity, VoltageRange fit)
	{
		return (float)(quantity * fit.Minimum + fit.Maximum);
	}

	/// <summary>
	/// The difference of the two ints is taken before the float division, so equal first and second
	/// give infinity or NaN rather than an exception.
	/// </summary>
	private float Slope(int first, int second, float firstValue, float secondValue)
	{
		return (float)((firstValue - secondValue) / (first - second));
	}

	/// <summary>
	/// For each reference point, finds the time at which the measured curve reaches the reference
	/// quantity, then subtracts the reference time. Both lists come from SelectStageWithBaseline
	/// and are paired by index up to the shorter list's last index. Reference q 5 at t 100, with
	/// measured points (98, 4) and (104, 6), gives 101 − 100 = 1.
	/// </summary>
	private List<double> ComputeTimeDifferences(civdata[] referenceData, civdata[] measuredData, int pressure)
	{
		List<civdata> reference = this.SelectStageWithBaseline(referenceData, pressure);
		List<civdata> measured = this.SelectStageWithBaseline(measuredData, pressure);
		List<double> result = new List<double>();
		int referenceLast = reference.Count - ResourceAccess.GetInt(4);
		int measuredLast = measured.Count - ResourceAccess.GetInt(4);
		int last = referenceLast;
		if (measuredLast < referenceLast)
		{
			last = measuredLast;
		}
		for (int i = ResourceAccess.GetInt(1); i < last; i += ResourceAccess.GetInt(4))
		{
			double time = ResourceAccess.GetDouble(1);
			// A reference quantity below the measured one is bracketed by the previous measured
			// point; otherwise the next point is used. At the starting index only the next point
			// is available.
			if (reference[i].InjectedQuantity < measured[i].InjectedQuantity && i > ResourceAccess.GetInt(1))
			{
				time = Serializer.Interpolation.Linear(reference[i].InjectedQuantity, measured[i].InjectedQuantity, measured[i - ResourceAccess.GetInt(4)].InjectedQuantity, measured[i].ElapsedTime, measured[i - ResourceAccess.GetInt(4)].ElapsedTime);
			}
			else
			{
				time = Serializer.Interpolation.Linear(reference[i].InjectedQuantity, measured[i].InjectedQuantity, measured[i + ResourceAccess.GetInt(4)].InjectedQuantity, measured[i].ElapsedTime, measured[i + ResourceAccess.GetInt(4)].ElapsedTime);
			}
			result.Add(time);
		}
		// The last index has no next point, so the segment before it is used.
		double lastTime = Serializer.Interpolation.Linear(reference[last].InjectedQuantity, measured[last - ResourceAccess.GetInt(4)].InjectedQuantity, measured[last].InjectedQuantity, measured[last - ResourceAccess.GetInt(4)].ElapsedTime, measured[last].ElapsedTime);
		result.Add(lastTime);
		// The loop turns each absolute time into a shift relative to the reference point with the
		// same index.
		for (int j = ResourceAccess.GetInt(1); j < result.Count; j += ResourceAccess.GetInt(4))
		{
			result[j] = result[j] - reference[j].ElapsedTime;
		}
		return result;
	}

	/// <summary>
	/// Same pairing as ComputeTimeDifferences, but it keeps each reference quantity with its shift
	/// and drops points whose reference quantity is not below maxQuantity.
	/// </summary>
	private List<civcorr> ComputeCorrections(civdata[] referenceData, civdata[] measuredData, int pressure, float maxQuantity)
	{
		List<civdata> reference = this.SelectStageWithBaseline(referenceData, pressure);
		List<civdata> measured = this.SelectStageWithBaseline(measuredData, pressure);
		List<civcorr> times = new List<civcorr>();
		int referenceLast = reference.Count - ResourceAccess.GetInt(4);
		int measuredLast = measured.Count - ResourceAccess.GetInt(4);
		int last = referenceLast;
		if (measuredLast < referenceLast)
		{
			last = measuredLast;
		}
		civcorr point = default(civcorr);
		for (int i = ResourceAccess.GetInt(1); i < last; i += ResourceAccess.GetInt(4))
		{
			double time;
			if (measured[i].InjectedQuantity > reference[i].InjectedQuantity && i > ResourceAccess.GetInt(1))
			{
				// Close to the start, the previous index is replaced by the first element of the
				// measured list.
				if (i > ResourceAccess.GetInt(4))
				{
					time = Serializer.Interpolation.Linear(reference[i].InjectedQuantity, measured[i].InjectedQuantity, measured[i - ResourceAccess.GetInt(4)].InjectedQuantity, measured[i].ElapsedTime, measured[i - ResourceAccess.GetInt(4)].ElapsedTime);
				}
				else
				{
					time = Serializer.Interpolation.Linear(reference[i].InjectedQuantity, measured[i].InjectedQuantity, measured[ResourceAccess.GetInt(1)].InjectedQuantity, measured[i].ElapsedTime, measured[ResourceAccess.GetInt(1)].ElapsedTime);
				}
			}
			else
			{
				time = Serializer.Interpolation.Linear(reference[i].InjectedQuantity, measured[i].InjectedQuantity, measured[i + ResourceAccess.GetInt(4)].InjectedQuantity, measured[i].ElapsedTime, measured[i + ResourceAccess.GetInt(4)].ElapsedTime);
			}
			point.ElapsedTime = (float)time;
			point.InjectedQuantity = reference[i].InjectedQuantity;
			times.Add(point);
		}
		double lastTime = Serializer.Interpolation.Linear(reference[last].InjectedQuantity, measured[last - ResourceAccess.GetInt(4)].InjectedQuantity, measured[last].InjectedQuantity, measured[last - ResourceAccess.GetInt(4)].ElapsedTime, measured[last].ElapsedTime);
		point.ElapsedTime = (float)lastTime;
		point.InjectedQuantity = reference[last].InjectedQuantity;
		times.Add(point);
		List<civcorr> corrections = new List<civcorr>();
		// Filters on reference[j], which lines up with times[j] because both are built in
		// reference order.
		for (int j = ResourceAccess.GetInt(1); j < times.Count; j += ResourceAccess.GetInt(4))
		{
			if (reference[j].InjectedQuantity < maxQuantity)
			{
				point.ElapsedTime = times[j].ElapsedTime - reference[j].ElapsedTime;
				point.InjectedQuantity = reference[j].InjectedQuantity;
				corrections.Add(point);
			}
		}
		return corrections;
	}

	/// <summary>
	/// Searches for the band start and end, deltaFlow apart, whose three-segment shift profile best
	/// matches the observed per-point time shifts. It returns the band as Qmin and Qmax, with the
	/// shifts at its edges as PC2 and PC3. The score is the sum of absolute differences over the
	/// points both lists share.
	/// </summary>
	private RangeSolution FindBestRange(civdata[] referenceData, civdata[] measuredData, float minFlow, float maxFlow, float endFlow, float deltaFlow, VoltageRange referenceLow, VoltageRange referenceHigh, VoltageRange measuredLow, VoltageRange measuredHigh, float startOffset, float endOffset)
	{
		RangeSolution solution = default(RangeSolution);
		List<double> differences = this.ComputeTimeDifferences(referenceData, measuredData, ResourceAccess.GetInt(165));
		double referenceLowTime = (minFlow - referenceLow.Maximum) / referenceLow.Minimum;
		double referenceHighTime = (minFlow + deltaFlow - referenceHigh.Maximum) / referenceHigh.Minimum;
		double measuredLowTime = (minFlow - measuredLow.Maximum) / measuredLow.Minimum;
		double measuredHighTime = (minFlow + deltaFlow - measuredHigh.Maximum) / measuredHigh.Minimum;
		double lowShift = measuredLowTime - referenceLowTime;
		double highShift = measuredHighTime - referenceHighTime;
		// Uses the same selection as ComputeTimeDifferences' reference list, so model[i] and
		// differences[i] refer to the same point.
		List<civdata> stage = this.SelectStageWithBaseline(referenceData, ResourceAccess.GetInt(165));
		List<double> model = new List<double>();
		double shift = ResourceAccess.GetDouble(1);
		for (int i = ResourceAccess.GetInt(1); i < stage.Count; i += ResourceAccess.GetInt(4))
		{
			if (stage[i].InjectedQuantity < minFlow)
			{
				shift = Serializer.Interpolation.Linear(stage[i].InjectedQuantity, ResourceAccess.GetDouble(1), (double)minFlow, (double)startOffset, lowShift);
			}
			else if (stage[i].InjectedQuantity < minFlow + deltaFlow)
			{
				shift = Serializer.Interpolation.Linear(stage[i].InjectedQuantity, (double)minFlow, (double)(minFlow + deltaFlow), lowShift, highShift);
			}
			else
			{
				shift = Serializer.Interpolation.Linear(stage[i].InjectedQuantity, (double)(minFlow + deltaFlow), (double)endFlow, highShift, (double)endOffset);
			}
			model.Add(shift);
		}
		// The starting score uses the window [minFlow, minFlow + deltaFlow]. This is the same
		// window as the first candidate, which therefore cannot beat it under the strict
		// comparison below.
		double bestError = ResourceAccess.GetDouble(1);
		int count = model.Count;
		if (count > differences.Count)
		{
			count = differences.Count;
		}
		for (int j = ResourceAccess.GetInt(1); j < count; j += ResourceAccess.GetInt(4))
		{
			bestError += Math.Abs(differences[j] - model[j]);
		}
		List<double> starts = new List<double>();
		List<double> ends = new List<double>();
		// Candidate starts step by GetFloat(12) while start < maxFlow − deltaFlow, so every end
		// stays below maxFlow.
		for (float flow = minFlow; flow < maxFlow - deltaFlow; flow += ResourceAccess.GetFloat(12))
		{
			starts.Add((double)flow);
			ends.Add((double)(flow + deltaFlow));
		}
		bool improved = (byte)ResourceAccess.GetInt(1) != 0;
		double error = ResourceAccess.GetDouble(1);
		for (int k = ResourceAccess.GetInt(1); k < ends.Count; k += ResourceAccess.GetInt(4))
		{
			error = ResourceAccess.GetDouble(1);
			double candidateReferenceLow = (starts[k] - referenceLow.Maximum) / referenceLow.Minimum;
			double candidateReferenceHigh = (ends[k] - referenceHigh.Maximum) / referenceHigh.Minimum;
			double candidateMeasuredLow = (starts[k] - measuredLow.Maximum) / measuredLow.Minimum;
			double candidateMeasuredHigh = (ends[k] - measuredHigh.Maximum) / measuredHigh.Minimum;
			double candidateLowShift = candidateMeasuredLow - candidateReferenceLow;
			double candidateHighShift = candidateMeasuredHigh - candidateReferenceHigh;
			List<double> candidate = new List<double>();
			for (int m = ResourceAccess.GetInt(1); m < stage.Count; m += ResourceAccess.GetInt(4))
			{
				if (stage[m].InjectedQuantity < starts[k])
				{
					shift = Serializer.Interpolation.Linear(stage[m].InjectedQuantity, ResourceAccess.GetDouble(1), starts[k], (double)startOffset, candidateLowShift);
				}
				else if (stage[m].InjectedQuantity < ends[k])
				{
					shift = Serializer.Interpolation.Linear(stage[m].InjectedQuantity, starts[k], ends[k], candidateLowShift, candidateHighShift);
				}
				else
				{
					shift = Serializer.Interpolation.Linear(stage[m].InjectedQuantity, ends[k], (double)endFlow, candidateHighShift, (double)endOffset);
				}
				candidate.Add(shift);
			}
			count = candidate.Count;
			if (count > differences.Count)
			{
				count = differences.Count;
			}
			for (int n = ResourceAccess.GetInt(1); n < count; n += ResourceAccess.GetInt(4))
			{
				error += Math.Abs(differences[n] - candidate[n]);
			}
			// A tie keeps the earlier window, because only a strictly lower error replaces the
			// best.
			if (error < bestError)
			{
				improved = (byte)ResourceAccess.GetInt(4) != 0;
				bestError = error;
				solution.Qmin = starts[k];
				solution.Qmax = ends[k];
				solution.PC2 = candidateLowShift;
				solution.PC3 = candidateHighShift;
			}
		}
		// If no later window scores better, the first window is returned with its edge shifts
		// computed directly. This needs at least one candidate; with none, reading starts throws
		// ArgumentOutOfRangeException.
		if (!improved)
		{
			bestError = error;
			solution.Qmin = starts[ResourceAccess.GetInt(1)];
			solution.Qmax = ends[ResourceAccess.GetInt(1)];
			solution.PC2 = (starts[ResourceAccess.GetInt(1)] - measuredLow.Maximum) / measuredLow.Minimum - (starts[ResourceAccess.GetInt(1)] - referenceLow.Maximum) / referenceLow.Minimum;
			solution.PC3 = (ends[ResourceAccess.GetInt(1)] - measuredHigh.Maximum) / measuredHigh.Minimum - (ends[ResourceAccess.GetInt(1)] - referenceHigh.Maximum) / referenceHigh.Minimum;
		}
		return solution;
	}
}
