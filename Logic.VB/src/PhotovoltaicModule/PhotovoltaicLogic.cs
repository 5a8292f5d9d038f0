/*
 * Provides static helpers for a photovoltaic power estimate, with no fields or shared state, so
 * the methods can be called in any order. Three location lookups ignore the text they receive and
 * return fixed constants. CalculateCurrentSolarPower places a moment inside a start–end span on a
 * piecewise day curve scaled by a peak value. GetPowerBasedOnParameters multiplies two inputs,
 * rescales the product by a timespan code, subtracts a temperature loss and then applies a
 * percentage. GetCurrentEfficiency returns a percentage on the same 0–100 scale, read from a table
 * keyed by inclination band and then direction band.
 */
using System;

namespace Logic.VB.PhotovoltaicModule;

/// <summary>
/// Contains only static methods and holds no data, so an instance of this class carries nothing.
/// </summary>
public class PhotovoltaicLogic
{
	/// <summary>
	/// Returns the same fixed longitude for every input, including null or blank.
	/// </summary>
	public static double GetLongituteBasedOnLocation(string location)
	{
		// The string is read only by this null-or-whitespace test, which does not throw on null,
		// and both paths return 11.07.
		if (string.IsNullOrWhiteSpace(location))
		{
			return 11.07;
		}
		return 11.07;
	}

	/// <summary>
	/// Returns the same fixed latitude for every input, including null or blank.
	/// </summary>
	public static double GetLatitudeBasedOnLocation(string location)
	{
		// As with the longitude lookup, the test does not throw on null and both paths return
		// 48.86.
		if (string.IsNullOrWhiteSpace(location))
		{
			return 48.86;
		}
		return 48.86;
	}

	/// <summary>
	/// Returns the same fixed value for every input, including null or blank.
	/// </summary>
	public static double GetSolarPowerOverTimeBasedOnLocation(string location)
	{
		// Both paths return the same unscaled 1000000.0, so passing any location text leaves the
		// result unchanged.
		if (string.IsNullOrWhiteSpace(location))
		{
			return 1000000.0;
		}
		return 1000000.0;
	}

	/// <summary>
	/// Estimates power at currentDate as a fraction of PowerMax along a shaped day curve between
	/// startDate and endDate. Times outside that span give 0.
	/// </summary>
	public static double CalculateCurrentSolarPower(DateTime currentDate, DateTime startDate, DateTime endDate, double PowerMax)
	{
		// DateTime.CompareTo compares ticks only, ignoring Kind, so a UTC value and a local value
		// are compared by their raw clock readings. Both ends are inclusive: a currentDate equal
		// to startDate or endDate passes this guard.
		if (currentDate.CompareTo(startDate) < 0 || currentDate.CompareTo(endDate) > 0)
		{
			return 0.0;
		}
		// TotalSeconds is fractional, so sub-second spans still give a smooth progress value. If
		// endDate is earlier than startDate, no currentDate can pass the guard above, so every
		// call returns 0.
		double totalSeconds = (endDate - startDate).TotalSeconds;
		// After the guard, elapsedSeconds is never negative and never exceeds totalSeconds, so
		// dayProgress stays within 0 to 1.
		double elapsedSeconds = (currentDate - startDate).TotalSeconds;
		// 0 at the start and 1 at the end. If start equals end, this divides by zero.
		double dayProgress = elapsedSeconds / totalSeconds;
		// A dayProgress of exactly 0.5 takes the morning branch. Only values strictly past the
		// middle use the afternoon formulas.
		if (dayProgress <= 0.5)
		{
			// risingProgress stretches the morning half to 0–1. For example, a 6:00–18:00 span at
			// 9:00 gives dayProgress 0.25 and risingProgress 0.5, which is past 0.3 and so uses
			// the saturating segment.
			double risingProgress = dayProgress / 0.5;
			// The first 30 % of the morning half rises linearly to 0.7·PowerMax. For example,
			// dayProgress 0.15 gives risingProgress 0.3 and exactly 0.7·PowerMax.
			if (risingProgress <= 0.3)
			{
				// At startDate, risingProgress is 0 and so is the result. For example,
				// risingProgress 0.15 gives 0.5 · 0.7 = 0.35·PowerMax.
				return PowerMax * (risingProgress / 0.3) * 0.7;
			}
			// The rest of the morning saturates toward PowerMax. At noon this reaches 0.7 + 0.3·(1
			// − e^-3), about 0.985·PowerMax.
			double saturationProgress = (risingProgress - 0.3) / 0.7;
			// In the 9:00 example, saturationProgress is 0.2 / 0.7 ≈ 0.286 and e^-0.857 ≈ 0.424,
			// giving 0.7 + 0.3 · 0.576 ≈ 0.873·PowerMax. A saturationProgress of 0 gives exactly
			// 0.7, so this segment starts where the linear ramp ends.
			return PowerMax * (0.7 + 0.3 * (1.0 - Math.Exp(-3.0 * saturationProgress)));
		}
		// fallingProgress stretches the afternoon half to 0–1, where 1 is endDate. For example,
		// 15:00 in a 6:00–18:00 span gives dayProgress 0.75 and fallingProgress 0.5.
		double fallingProgress = (dayProgress - 0.5) / 0.5;
		// The afternoon falls off quadratically from PowerMax. At fallingProgress 0.7 it reaches 1
		// − 0.3·0.49 = 0.853·PowerMax.
		if (fallingProgress <= 0.7)
		{
			// In the 15:00 example this gives 1 − 0.3 · 0.25 = 0.925·PowerMax.
			return PowerMax * (1.0 - 0.3 * fallingProgress * fallingProgress);
		}
		// The last 30 % of the afternoon falls linearly from 0.7·PowerMax to 0 at endDate.
		double declineProgress = (fallingProgress - 0.7) / 0.3;
		// For example, fallingProgress 0.85 gives declineProgress 0.5 and 0.35·PowerMax. At
		// currentDate equal to endDate, declineProgress is 1 and the result is exactly 0. A
		// negative PowerMax makes every branch negative, because each result is a non-negative
		// factor times PowerMax.
		return PowerMax * 0.7 * (1.0 - declineProgress);
	}

	/// <summary>
	/// Scales solarPowerOverTime × solarPanelPowerPeak to the chosen timespan, then applies the
	/// temperature loss and the efficiency.
	/// </summary>
	public static double GetPowerBasedOnParameters(double solarPowerOverTime, double solarPanelPowerPeak, int paramInputTimespan, double myTemperatureInput, double efficiencyPercentage)
	{
		// Every later step only subtracts a fraction of power or multiplies it. An unrecognised
		// code therefore leaves the 0 set here all the way to the return.
		double power = 0.0;
		// If either factor is 0, the result is 0 whatever the other arguments are. As an example,
		// 1000000 × 0.3 gives totalEnergy 300000.
		double totalEnergy = solarPowerOverTime * solarPanelPowerPeak;
		// The codes are 0 = year (8760 h), 1 = 30-day month (720 h), 2 = day (24 h), 3 =
		// unchanged, 4 = ×60, and 5 = ×3600. Any other code leaves power at 0.
		switch (paramInputTimespan)
		{
		case 0:
			// With totalEnergy 300000, this gives about 34.25.
			power = totalEnergy / 8760.0;
			break;
		case 1:
			// With totalEnergy 300000, this gives about 416.67.
			power = totalEnergy / 720.0;
			break;
		case 2:
			// With totalEnergy 300000, this gives 12500. This value is carried through the
			// temperature and efficiency examples below.
			power = totalEnergy / 24.0;
			break;
		case 3:
			power = totalEnergy;
			break;
		case 4:
			// With totalEnergy 300000, this gives 18000000.
			power = totalEnergy * 60.0;
			break;
		case 5:
			// With totalEnergy 300000, this gives 1080000000.
			power = totalEnergy * 60.0 * 60.0;
			break;
		}
		double temperatureLossPercent = 0.0;
		// The test is strictly greater than 25, so fractional temperatures just above it already
		// lose a little. No upper bound is applied: at 275 °C the loss reaches 100 % and power
		// becomes 0.
		if (myTemperatureInput > 25.0)
		{
			// The loss is 0.4 % per degree above 25. For example, 35 °C loses 4 %, and 25 °C or
			// below loses nothing.
			temperatureLossPercent = (myTemperatureInput - 25.0) * 0.4;
		}
		// The percentage is positive exactly when the temperature test above passed, so this guard
		// only skips the subtraction when no loss was computed.
		if (temperatureLossPercent > 0.0)
		{
			// Continuing the code 2 example at 35 °C: 12500 − 12500 · 0.04 = 12000.
			power -= power * (temperatureLossPercent / 100.0);
		}
		// An efficiency of 0 or below is ignored and does not zero the result.
		if (efficiencyPercentage > 0.0)
		{
			// With an efficiency of 87, the 12000 from the example becomes 10440. Values above 100
			// raise power, because nothing caps the percentage.
			power *= efficiencyPercentage / 100.0;
		}
		// The unit of the result follows whatever units the caller used for the two factors. This
		// method only rescales them.
		return power;
	}

	/// <summary>
	/// Looks up the percentage efficiency from the inclination band and the direction band. A
	/// negative angle, an inclination above 90 or a direction above 180 returns the default of 100.
	/// </summary>
	public static double GetCurrentEfficiency(double inclinationAngle, double directionAngle)
	{
		// Each branch below assigns result only inside a matching band, so any pair that no band
		// covers keeps this 100. A NaN angle fails every comparison, so it passes the sign check,
		// matches no band and also returns 100.
		double result = 100.0;
		// One negative angle is enough to return 100, even when the other angle lies in range.
		if (inclinationAngle < 0.0 || directionAngle < 0.0)
		{
			return result;
		}
		// The table is a chain of else branches. Inclination picks one of nine bands: 0–10, then
		// 10° steps up to 80, then 80–90. Inside that band, direction is tested from 0 upward, and
		// the first band that matches decides the value.
		double inclination = inclinationAngle;
		// Below 10° inclination, direction does not matter: every direction from 0 to 180 gives
		// 87.
		bool inclinationMatches = inclination >= 0.0 && inclination <= 9.9999;
		// Each later inclination test is reached only when every earlier one failed. Moving a band
		// or reordering the tests changes which value a boundary angle receives.
		if (inclinationMatches)
		{
			double direction = directionAngle;
			// A direction above 180 fails this test, so a low inclination combined with such a
			// direction returns 100 rather than 87.
			if (direction >= 0.0 && direction <= 180.0)
			{
				result = 87.0;
			}
		}
		else
		{
			// For 10–20° inclination, efficiency falls from 93 to 79 as direction grows. Some
			// bands, such as 130–150, are 20° wide.
			inclinationMatches = inclination >= 10.0 && inclination <= 19.9999;
			if (inclinationMatches)
			{
				double direction = directionAngle;
				// For example, inclination 15 with direction 95 fails each test up to the
				// 90–99.9999 band and returns 86.
				bool directionMatches = direction >= 0.0 && direction <= 29.9999;
				if (directionMatches)
				{
					result = 93.0;
				}
				else
				{
					directionMatches = direction >= 30.0 && direction <= 49.9999;
					if (directionMatches)
					{
						result = 92.0;
					}
					else
					{
						directionMatches = direction >= 50.0 && direction <= 59.9999;
						if (directionMatches)
						{
							result = 91.0;
						}
						else
						{
							directionMatches = direction >= 60.0 && direction <= 69.9999;
							if (directionMatches)
							{
								result = 90.0;
							}
							else
							{
								directionMatches = direction >= 70.0 && direction <= 79.9999;
								if (directionMatches)
								{
									result = 89.0;
								}
								else
								{
									directionMatches = direction >= 80.0 && direction <= 89.9999;
									if (directionMatches)
									{
										result = 88.0;
									}
									else
									{
										// Values here step down by 2, from 88 to 86, and then by 1
										// per band again.
										directionMatches = direction >= 90.0 && direction <= 99.9999;
										if (directionMatches)
										{
											result = 86.0;
										}
										else
										{
											directionMatches = direction >= 100.0 && direction <= 109.9999;
											if (directionMatches)
											{
												result = 85.0;
											}
											else
											{
												directionMatches = direction >= 110.0 && direction <= 119.9999;
												if (directionMatches)
												{
													result = 84.0;
												}
												else
												{
													directionMatches = direction >= 120.0 && direction <= 129.9999;
													if (directionMatches)
													{
														result = 83.0;
													}
													else
													{
														// Because this one band covers 130 to 149.9999,
														// directions 135 and 145 both give 81.
														directionMatches = direction >= 130.0 && direction <= 149.9999;
														if (directionMatches)
														{
															result = 81.0;
														}
														else
														{
															directionMatches = direction >= 150.0 && direction <= 159.9999;
															if (directionMatches)
															{
																result = 80.0;
															}
															else
															{
																// The last band closes at 180 inclusive, so exactly
																// 180 gives 79 and any larger direction leaves
																// result at 100.
																directionMatches = direction >= 160.0 && direction <= 180.0;
																if (directionMatches)
																{
																	result = 79.0;
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// For 20–30° inclination, efficiency runs from 97 down to 70.
				inclinationMatches = inclination >= 20.0 && inclination <= 29.9999;
				if (inclinationMatches)
				{
					double direction = directionAngle;
					// In this inclination band, direction 45 falls in 40–49.9999 and gives 95, and
					// direction 29.9 gives 97 while 30 gives 96.
					bool directionMatches = direction >= 0.0 && direction <= 29.9999;
					if (directionMatches)
					{
						result = 97.0;
					}
					else
					{
						// From 30 the direction bands are 10° wide up to 160. The final band runs
						// from 160 to 180 inclusive.
						directionMatches = direction >= 30.0 && direction <= 39.9999;
						if (directionMatches)
						{
							result = 96.0;
						}
						else
						{
							directionMatches = direction >= 40.0 && direction <= 49.9999;
							if (directionMatches)
							{
								result = 95.0;
							}
							else
							{
								directionMatches = direction >= 50.0 && direction <= 59.9999;
								if (directionMatches)
								{
									result = 93.0;
								}
								else
								{
									directionMatches = direction >= 60.0 && direction <= 69.9999;
									if (directionMatches)
									{
										result = 91.0;
									}
									else
									{
										directionMatches = direction >= 70.0 && direction <= 79.9999;
										if (directionMatches)
										{
											result = 89.0;
										}
										else
										{
											directionMatches = direction >= 80.0 && direction <= 89.9999;
											if (directionMatches)
											{
												result = 87.0;
											}
											else
											{
												directionMatches = direction >= 90.0 && direction <= 99.9999;
												if (directionMatches)
												{
													result = 85.0;
												}
												else
												{
													directionMatches = direction >= 100.0 && direction <= 109.9999;
													if (directionMatches)
													{
														result = 82.0;
													}
													else
													{
														directionMatches = direction >= 110.0 && direction <= 119.9999;
														if (directionMatches)
														{
															result = 80.0;
														}
														else
														{
															directionMatches = direction >= 120.0 && direction <= 129.9999;
															if (directionMatches)
															{
																result = 77.0;
															}
															else
															{
																directionMatches = direction >= 130.0 && direction <= 139.9999;
																if (directionMatches)
																{
																	result = 75.0;
																}
																else
																{
																	directionMatches = direction >= 140.0 && direction <= 149.9999;
																	if (directionMatches)
																	{
																		result = 72.0;
																	}
																	else
																	{
																		directionMatches = direction >= 150.0 && direction <= 159.9999;
																		if (directionMatches)
																		{
																			result = 71.0;
																		}
																		else
																		{
																			// Exactly 180 gives 70, and a direction beyond 180
																			// leaves the default of 100.
																			directionMatches = direction >= 160.0 && direction <= 180.0;
																			if (directionMatches)
																			{
																				result = 70.0;
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// For 30–40° inclination, the peak is 100 for directions below 10, falling to
					// 61 at 170–180.
					inclinationMatches = inclination >= 30.0 && inclination <= 39.9999;
					if (inclinationMatches)
					{
						double direction = directionAngle;
						// Only this inclination band and the 40–50° band can return 100, and only
						// for directions from 0 to 9.9999. For example, inclination 35 with
						// direction 100 gives 79.
						bool directionMatches = direction >= 0.0 && direction <= 9.9999;
						if (directionMatches)
						{
							result = 100.0;
						}
						else
						{
							// Directions 10 to 29.9999 form one 20° band with the value 99.
							directionMatches = direction >= 10.0 && direction <= 29.9999;
							if (directionMatches)
							{
								result = 99.0;
							}
							else
							{
								directionMatches = direction >= 30.0 && direction <= 39.9999;
								if (directionMatches)
								{
									result = 97.0;
								}
								else
								{
									directionMatches = direction >= 40.0 && direction <= 49.9999;
									if (directionMatches)
									{
										result = 96.0;
									}
									else
									{
										directionMatches = direction >= 50.0 && direction <= 59.9999;
										if (directionMatches)
										{
											result = 94.0;
										}
										else
										{
											directionMatches = direction >= 60.0 && direction <= 69.9999;
											if (directionMatches)
											{
												result = 91.0;
											}
											else
											{
												directionMatches = direction >= 70.0 && direction <= 79.9999;
												if (directionMatches)
												{
													result = 88.0;
												}
												else
												{
													directionMatches = direction >= 80.0 && direction <= 89.9999;
													if (directionMatches)
													{
														result = 85.0;
													}
													else
													{
														directionMatches = direction >= 90.0 && direction <= 99.9999;
														if (directionMatches)
														{
															result = 82.0;
														}
														else
														{
															directionMatches = direction >= 100.0 && direction <= 109.9999;
															if (directionMatches)
															{
																result = 79.0;
															}
															else
															{
																directionMatches = direction >= 110.0 && direction <= 119.9999;
																if (directionMatches)
																{
																	result = 75.0;
																}
																else
																{
																	directionMatches = direction >= 120.0 && direction <= 129.9999;
																	if (directionMatches)
																	{
																		result = 72.0;
																	}
																	else
																	{
																		directionMatches = direction >= 130.0 && direction <= 139.9999;
																		if (directionMatches)
																		{
																			result = 69.0;
																		}
																		else
																		{
																			directionMatches = direction >= 140.0 && direction <= 149.9999;
																			if (directionMatches)
																			{
																				result = 66.0;
																			}
																			else
																			{
																				directionMatches = direction >= 150.0 && direction <= 159.9999;
																				if (directionMatches)
																				{
																					result = 64.0;
																				}
																				else
																				{
																					// Directions 160 to 169.9999 give 62, and directions
																					// from 170 to exactly 180 give 61.
																					directionMatches = direction >= 160.0 && direction <= 169.9999;
																					if (directionMatches)
																					{
																						result = 62.0;
																					}
																					else
																					{
																						directionMatches = direction >= 170.0 && direction <= 180.0;
																						if (directionMatches)
																						{
																							result = 61.0;
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else
					{
						// For 40–50° inclination, the peak is also 100, falling to 52.
						inclinationMatches = inclination >= 40.0 && inclination <= 49.9999;
						if (inclinationMatches)
						{
							double direction = directionAngle;
							// The first three values match the 30–40° band (100, 99, 97), after
							// which the values fall faster. For example, direction 90 gives 79
							// here but 82 one band lower.
							bool directionMatches = direction >= 0.0 && direction <= 9.9999;
							if (directionMatches)
							{
								result = 100.0;
							}
							else
							{
								directionMatches = direction >= 10.0 && direction <= 29.9999;
								if (directionMatches)
								{
									result = 99.0;
								}
								else
								{
									directionMatches = direction >= 30.0 && direction <= 39.9999;
									if (directionMatches)
									{
										result = 97.0;
									}
									else
									{
										directionMatches = direction >= 40.0 && direction <= 49.9999;
										if (directionMatches)
										{
											result = 95.0;
										}
										else
										{
											directionMatches = direction >= 50.0 && direction <= 59.9999;
											if (directionMatches)
											{
												result = 93.0;
											}
											else
											{
												directionMatches = direction >= 60.0 && direction <= 69.9999;
												if (directionMatches)
												{
													result = 90.0;
												}
												else
												{
													directionMatches = direction >= 70.0 && direction <= 79.9999;
													if (directionMatches)
													{
														result = 86.0;
													}
													else
													{
														directionMatches = direction >= 80.0 && direction <= 89.9999;
														if (directionMatches)
														{
															result = 83.0;
														}
														else
														{
															directionMatches = direction >= 90.0 && direction <= 99.9999;
															if (directionMatches)
															{
																result = 79.0;
															}
															else
															{
																directionMatches = direction >= 100.0 && direction <= 109.9999;
																if (directionMatches)
																{
																	result = 75.0;
																}
																else
																{
																	directionMatches = direction >= 110.0 && direction <= 119.9999;
																	if (directionMatches)
																	{
																		result = 71.0;
																	}
																	else
																	{
																		directionMatches = direction >= 120.0 && direction <= 129.9999;
																		if (directionMatches)
																		{
																			result = 67.0;
																		}
																		else
																		{
																			directionMatches = direction >= 130.0 && direction <= 139.9999;
																			if (directionMatches)
																			{
																				result = 63.0;
																			}
																			else
																			{
																				directionMatches = direction >= 140.0 && direction <= 149.9999;
																				if (directionMatches)
																				{
																					result = 59.0;
																				}
																				else
																				{
																					directionMatches = direction >= 150.0 && direction <= 159.9999;
																					if (directionMatches)
																					{
																						result = 56.0;
																					}
																					else
																					{
																						directionMatches = direction >= 160.0 && direction <= 169.9999;
																						if (directionMatches)
																						{
																							result = 54.0;
																						}
																						else
																						{
																							// Exactly 180 gives 52. Larger directions leave
																							// result at 100.
																							directionMatches = direction >= 170.0 && direction <= 180.0;
																							if (directionMatches)
																							{
																								result = 52.0;
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
						else
						{
							// For 50–60° inclination, efficiency runs from 98 down to 44.
							inclinationMatches = inclination >= 50.0 && inclination <= 59.9999;
							if (inclinationMatches)
							{
								double direction = directionAngle;
								// In this band and the next one, every direction band is 10° wide
								// from 0 to 170, with a last band of 170–180. For example,
								// inclination 55 with direction 125 gives 61.
								bool directionMatches = direction >= 0.0 && direction <= 9.9999;
								if (directionMatches)
								{
									result = 98.0;
								}
								else
								{
									directionMatches = direction >= 10.0 && direction <= 19.9999;
									if (directionMatches)
									{
										result = 97.0;
									}
									else
									{
										directionMatches = direction >= 20.0 && direction <= 29.9999;
										if (directionMatches)
										{
											result = 96.0;
										}
										else
										{
											directionMatches = direction >= 30.0 && direction <= 39.9999;
											if (directionMatches)
											{
												result = 95.0;
											}
											else
											{
												directionMatches = direction >= 40.0 && direction <= 49.9999;
												if (directionMatches)
												{
													result = 93.0;
												}
												else
												{
													directionMatches = direction >= 50.0 && direction <= 59.9999;
													if (directionMatches)
													{
														result = 90.0;
													}
													else
													{
														directionMatches = direction >= 60.0 && direction <= 69.9999;
														if (directionMatches)
														{
															result = 87.0;
														}
														else
														{
															directionMatches = direction >= 70.0 && direction <= 79.9999;
															if (directionMatches)
															{
																result = 83.0;
															}
															else
															{
																directionMatches = direction >= 80.0 && direction <= 89.9999;
																if (directionMatches)
																{
																	result = 79.0;
																}
																else
																{
																	directionMatches = direction >= 90.0 && direction <= 99.9999;
																	if (directionMatches)
																	{
																		result = 75.0;
																	}
																	else
																	{
																		directionMatches = direction >= 100.0 && direction <= 109.9999;
																		if (directionMatches)
																		{
																			result = 70.0;
																		}
																		else
																		{
																			directionMatches = direction >= 110.0 && direction <= 119.9999;
																			if (directionMatches)
																			{
																				result = 66.0;
																			}
																			else
																			{
																				directionMatches = direction >= 120.0 && direction <= 129.9999;
																				if (directionMatches)
																				{
																					result = 61.0;
																				}
																				else
																				{
																					directionMatches = direction >= 130.0 && direction <= 139.9999;
																					if (directionMatches)
																					{
																						result = 56.0;
																					}
																					else
																					{
																						directionMatches = direction >= 140.0 && direction <= 149.9999;
																						if (directionMatches)
																						{
																							result = 52.0;
																						}
																						else
																						{
																							directionMatches = direction >= 150.0 && direction <= 159.9999;
																							if (directionMatches)
																							{
																								result = 48.0;
																							}
																							else
																							{
																								directionMatches = direction >= 160.0 && direction <= 169.9999;
																								if (directionMatches)
																								{
																									result = 45.0;
																								}
																								else
																								{
																									// Exactly 180 gives 44. Larger directions leave
																									// result at 100.
																									directionMatches = direction >= 170.0 && direction <= 180.0;
																									if (directionMatches)
																									{
																										result = 44.0;
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
							else
							{
								// For 60–70° inclination, efficiency runs from 94 down to 36.
								inclinationMatches = inclination >= 60.0 && inclination <= 69.9999;
								if (inclinationMatches)
								{
									double direction = directionAngle;
									// For example, inclination 65 with direction 0 gives 94, and
									// with direction 135 gives 50.
									bool directionMatches = direction >= 0.0 && direction <= 9.9999;
									if (directionMatches)
									{
										result = 94.0;
									}
									else
									{
										directionMatches = direction >= 10.0 && direction <= 19.9999;
										if (directionMatches)
										{
											result = 93.0;
										}
										else
										{
											directionMatches = direction >= 20.0 && direction <= 29.9999;
											if (directionMatches)
											{
												result = 92.0;
											}
											else
											{
												directionMatches = direction >= 30.0 && direction <= 39.9999;
												if (directionMatches)
												{
													result = 91.0;
												}
												else
												{
													directionMatches = direction >= 40.0 && direction <= 49.9999;
													if (directionMatches)
													{
														result = 88.0;
													}
													else
													{
														directionMatches = direction >= 50.0 && direction <= 59.9999;
														if (directionMatches)
														{
															result = 85.0;
														}
														else
														{
															directionMatches = direction >= 60.0 && direction <= 69.9999;
															if (directionMatches)
															{
																result = 82.0;
															}
															else
															{
																directionMatches = direction >= 70.0 && direction <= 79.9999;
																if (directionMatches)
																{
																	result = 78.0;
																}
																else
																{
																	directionMatches = direction >= 80.0 && direction <= 89.9999;
																	if (directionMatches)
																	{
																		result = 74.0;
																	}
																	else
																	{
																		directionMatches = direction >= 90.0 && direction <= 99.9999;
																		if (directionMatches)
																		{
																			result = 70.0;
																		}
																		else
																		{
																			directionMatches = direction >= 100.0 && direction <= 109.9999;
																			if (directionMatches)
																			{
																				result = 65.0;
																			}
																			else
																			{
																				directionMatches = direction >= 110.0 && direction <= 119.9999;
																				if (directionMatches)
																				{
																					result = 60.0;
																				}
																				else
																				{
																					directionMatches = direction >= 120.0 && direction <= 129.9999;
																					if (directionMatches)
																					{
																						result = 55.0;
																					}
																					else
																					{
																						directionMatches = direction >= 130.0 && direction <= 139.9999;
																						if (directionMatches)
																						{
																							result = 50.0;
																						}
																						else
																						{
																							directionMatches = direction >= 140.0 && direction <= 149.9999;
																							if (directionMatches)
																							{
																								result = 46.0;
																							}
																							else
																							{
																								directionMatches = direction >= 150.0 && direction <= 159.9999;
																								if (directionMatches)
																								{
																									result = 41.0;
																								}
																								else
																								{
																									directionMatches = direction >= 160.0 && direction <= 169.9999;
																									if (directionMatches)
																									{
																										result = 38.0;
																									}
																									else
																									{
																										// Exactly 180 gives 36. Larger directions leave
																										// result at 100.
																										directionMatches = direction >= 170.0 && direction <= 180.0;
																										if (directionMatches)
																										{
																											result = 36.0;
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
								else
								{
									// For 70–80° inclination, efficiency runs from 88 down to 29.
									inclinationMatches = inclination >= 70.0 && inclination <= 79.9999;
									if (inclinationMatches)
									{
										double direction = directionAngle;
										// For example, inclination 75 with direction 90 gives 63.
										bool directionMatches = direction >= 0.0 && direction <= 9.9999;
										if (directionMatches)
										{
											result = 88.0;
										}
										else
										{
											directionMatches = direction >= 10.0 && direction <= 19.9999;
											if (directionMatches)
											{
												result = 87.0;
											}
											else
											{
												directionMatches = direction >= 20.0 && direction <= 29.9999;
												if (directionMatches)
												{
													result = 86.0;
												}
												else
												{
													directionMatches = direction >= 30.0 && direction <= 39.9999;
													if (directionMatches)
													{
														result = 85.0;
													}
													else
													{
														directionMatches = direction >= 40.0 && direction <= 49.9999;
														if (directionMatches)
														{
															result = 82.0;
														}
														else
														{
															directionMatches = direction >= 50.0 && direction <= 59.9999;
															if (directionMatches)
															{
																result = 79.0;
															}
															else
															{
																directionMatches = direction >= 60.0 && direction <= 69.9999;
																if (directionMatches)
																{
																	result = 76.0;
																}
																else
																{
																	directionMatches = direction >= 70.0 && direction <= 79.9999;
																	if (directionMatches)
																	{
																		result = 72.0;
																	}
																	else
																	{
																		directionMatches = direction >= 80.0 && direction <= 89.9999;
																		if (directionMatches)
																		{
																			result = 68.0;
																		}
																		else
																		{
																			directionMatches = direction >= 90.0 && direction <= 99.9999;
																			if (directionMatches)
																			{
																				result = 63.0;
																			}
																			else
																			{
																				directionMatches = direction >= 100.0 && direction <= 109.9999;
																				if (directionMatches)
																				{
																					result = 58.0;
																				}
																				else
																				{
																					directionMatches = direction >= 110.0 && direction <= 119.9999;
																					if (directionMatches)
																					{
																						result = 54.0;
																					}
																					else
																					{
																						directionMatches = direction >= 120.0 && direction <= 129.9999;
																						if (directionMatches)
																						{
																							result = 49.0;
																						}
																						else
																						{
																							directionMatches = direction >= 130.0 && direction <= 139.9999;
																							if (directionMatches)
																							{
																								result = 44.0;
																							}
																							else
																							{
																								directionMatches = direction >= 140.0 && direction <= 149.9999;
																								if (directionMatches)
																								{
																									result = 39.0;
																								}
																								else
																								{
																									directionMatches = direction >= 150.0 && direction <= 159.9999;
																									if (directionMatches)
																									{
																										result = 35.0;
																									}
																									else
																									{
																										directionMatches = direction >= 160.0 && direction <= 169.9999;
																										if (directionMatches)
																										{
																											result = 32.0;
																										}
																										else
																										{
																											// Exactly 180 gives 29. Larger directions leave
																											// result at 100.
																											directionMatches = direction >= 170.0 && direction <= 180.0;
																											if (directionMatches)
																											{
																												result = 29.0;
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
									else
									{
										// This band includes 90 itself. Directions 0–20 share one
										// value, and efficiency falls from 75 to 20.
										inclinationMatches = inclination >= 80.0 && inclination <= 90.0;
										// An inclination of exactly 90 matches here, but anything
										// above 90 matches no band and returns 100. For example,
										// inclination 85 with direction 10 gives 75, and with
										// direction 100 gives 54.
										if (inclinationMatches)
										{
											double direction = directionAngle;
											bool directionMatches = direction >= 0.0 && direction <= 19.9999;
											if (directionMatches)
											{
												result = 75.0;
											}
											else
											{
												// From 20 upward the direction bands are 10° wide
												// again, ending with 170–180 inclusive.
												directionMatches = direction >= 20.0 && direction <= 29.9999;
												if (directionMatches)
												{
													result = 74.0;
												}
												else
												{
													directionMatches = direction >= 30.0 && direction <= 39.9999;
													if (directionMatches)
													{
														result = 73.0;
													}
													else
													{
														directionMatches = direction >= 40.0 && direction <= 49.9999;
														if (directionMatches)
														{
															result = 72.0;
														}
														else
														{
															directionMatches = direction >= 50.0 && direction <= 59.9999;
															if (directionMatches)
															{
																result = 70.0;
															}
															else
															{
																// The value drops by 5, from 70 to 65, between the
																// 50s and 60s bands.
																directionMatches = direction >= 60.0 && direction <= 69.9999;
																if (directionMatches)
																{
																	result = 65.0;
																}
																else
																{
																	directionMatches = direction >= 70.0 && direction <= 79.9999;
																	if (directionMatches)
																	{
																		result = 62.0;
																	}
																	else
																	{
																		directionMatches = direction >= 80.0 && direction <= 89.9999;
																		if (directionMatches)
																		{
																			result = 60.0;
																		}
																		else
																		{
																			directionMatches = direction >= 90.0 && direction <= 99.9999;
																			if (directionMatches)
																			{
																				result = 58.0;
																			}
																			else
																			{
																				directionMatches = direction >= 100.0 && direction <= 109.9999;
																				if (directionMatches)
																				{
																					result = 54.0;
																				}
																				else
																				{
																					directionMatches = direction >= 110.0 && direction <= 119.9999;
																					if (directionMatches)
																					{
																						result = 50.0;
																					}
																					else
																					{
																						directionMatches = direction >= 120.0 && direction <= 129.9999;
																						if (directionMatches)
																						{
																							result = 45.0;
																						}
																						else
																						{
																							directionMatches = direction >= 130.0 && direction <= 139.9999;
																							if (directionMatches)
																							{
																								result = 40.0;
																							}
																							else
																							{
																								directionMatches = direction >= 140.0 && direction <= 149.9999;
																								if (directionMatches)
																								{
																									result = 35.0;
																								}
																								else
																								{
																									directionMatches = direction >= 150.0 && direction <= 159.9999;
																									if (directionMatches)
																									{
																										result = 30.0;
																									}
																									else
																									{
																										directionMatches = direction >= 160.0 && direction <= 169.9999;
																										if (directionMatches)
																										{
																											result = 25.0;
																										}
																										else
																										{
																											// Exactly 180 gives 20, the lowest value anywhere in
																											// the table.
																											directionMatches = direction >= 170.0 && direction <= 180.0;
																											if (directionMatches)
																											{
																												result = 20.0;
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// The result is either one of the table values or the untouched 100. Nothing is
		// interpolated, so a small change in angle across a band edge moves the result by a whole
		// step, such as 97 to 96 at direction 30 for inclination 25.
		return result;
	}
}
