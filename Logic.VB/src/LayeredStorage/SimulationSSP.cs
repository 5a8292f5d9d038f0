/*
 * Models a layered storage as a list of layer temperatures, where layers 1 to _ASchichten are the
 * real layers and entry 0 sits outside every clamped lookup and every sort. The constructors size
 * the list from the volume and fill it with a start value. The indexer and get_TbyLayer read a
 * single layer. DoStorage pushes a volume from an inlet layer toward an outlet layer, returns the
 * temperature leaving at the outlet and re-sorts the layers into ascending order. ResetStorage
 * refills every entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Logic.VB.LayeredStorage;

public class SimulationSSP
{
	/// <summary>
	/// Number of real layers, so the list always holds this many entries plus one.
	/// </summary>
	private readonly int _ASchichten;

	private const int _MinLProSchicht = 10;

	private const int _MaxCountSchichten = 1000;

	private readonly List<double> _SchichtenList;

	private double _StorageVolume;

	public double StorageVolume
	{
		get
		{
			return _StorageVolume;
		}
		set
		{
			_StorageVolume = value;
		}
	}

	public SimulationSSP(double? newVolume)
	{
		_ASchichten = 1000;
		_SchichtenList = new List<double>();
		if (!newVolume.HasValue)
		{
			newVolume = 1000.0;
		}
		// Example: a volume of 1000 rounds to 1000, integer division by 10 gives 100, and adding
		// one gives 101 layers. A volume of 25 gives 3 layers. The result is then capped at 1000.
		long? roundedVolume = ((!newVolume.HasValue) ? ((long?)null) : new long?(checked((long)Math.Round(newVolume.GetValueOrDefault()))));
		long? layersByVolume = ((!roundedVolume.HasValue) ? ((long?)null) : new long?(roundedVolume.GetValueOrDefault() / _MinLProSchicht));
		long? layerCount = ((!layersByVolume.HasValue) ? ((long?)null) : new long?(checked(layersByVolume.GetValueOrDefault() + 1)));
		_ASchichten = checked((int)layerCount.Value);
		if (_ASchichten > _MaxCountSchichten)
		{
			_ASchichten = _MaxCountSchichten;
		}
		StorageVolume = newVolume.Value;
		int lastLayer = _ASchichten;
		// Runs _ASchichten + 1 times, so index 0 exists and layers 1 to _ASchichten can be
		// addressed directly.
		for (int i = 0; i <= lastLayer; i++)
		{
			_SchichtenList.Add(0.0);
		}
	}

	public SimulationSSP(double? newVolume, double? Tinit)
	{
		_ASchichten = 1000;
		_SchichtenList = new List<double>();
		if (!newVolume.HasValue)
		{
			newVolume = 1000.0;
		}
		long? roundedVolume = ((!newVolume.HasValue) ? ((long?)null) : new long?(checked((long)Math.Round(newVolume.GetValueOrDefault()))));
		long? layersByVolume = ((!roundedVolume.HasValue) ? ((long?)null) : new long?(roundedVolume.GetValueOrDefault() / _MinLProSchicht));
		long? layerCount = ((!layersByVolume.HasValue) ? ((long?)null) : new long?(checked(layersByVolume.GetValueOrDefault() + 1)));
		_ASchichten = checked((int)layerCount.Value);
		if (_ASchichten > _MaxCountSchichten)
		{
			_ASchichten = _MaxCountSchichten;
		}
		if (!Tinit.HasValue)
		{
			Tinit = 20.0;
		}
		StorageVolume = newVolume.Value;
		int lastLayer = _ASchichten;
		for (int i = 0; i <= lastLayer; i++)
		{
			_SchichtenList.Add(Tinit.Value);
		}
	}

	[IndexerName("TbyLayerPercent")]
	public double this[double LayerPercentage]
	{
		get
		{
			// Example: with 101 layers, 50 percent gives Math.Round(50.5), which rounds half to
			// even and yields 50. A value of 0 percent is clamped up to layer 1.
			int layer = checked((int)Math.Round((double)_ASchichten * LayerPercentage / 100.0));
			if (layer < 1)
			{
				layer = 1;
			}
			if (layer > _ASchichten)
			{
				layer = _ASchichten;
			}
			return _SchichtenList[layer];
		}
	}

	public double get_TbyLayer(int Layer)
	{
		if (Layer < 1)
		{
			Layer = 1;
		}
		if (Layer > _ASchichten)
		{
			Layer = _ASchichten;
		}
		return _SchichtenList[Layer];
	}

	public double DoStorage(double Tincoming, double incomingLayerPercentage, double outgoingLayerPercentage, double IncomingVolume)
	{
		// With no positive volume the storage is bypassed, and the incoming temperature is
		// returned unchanged.
		if (StorageVolume <= 0.0)
		{
			return Tincoming;
		}
		int outletLayer;
		int inletLayer;
		// A negative volume means reverse flow, so the inlet and outlet percentages swap roles.
		if (IncomingVolume > 0.0)
		{
			outletLayer = checked((int)Math.Round((double)_ASchichten * outgoingLayerPercentage / 100.0));
			inletLayer = checked((int)Math.Round((double)_ASchichten * incomingLayerPercentage / 100.0));
		}
		else
		{
			outletLayer = checked((int)Math.Round((double)_ASchichten * incomingLayerPercentage / 100.0));
			inletLayer = checked((int)Math.Round((double)_ASchichten * outgoingLayerPercentage / 100.0));
		}
		if (outletLayer < 1)
		{
			outletLayer = 1;
		}
		if (outletLayer > _ASchichten)
		{
			outletLayer = _ASchichten;
		}
		if (inletLayer < 1)
		{
			inletLayer = 1;
		}
		if (inletLayer > _ASchichten)
		{
			inletLayer = _ASchichten;
		}
		double outletTemperature = _SchichtenList[outletLayer];
		int count = _SchichtenList.Count;
		// Count - 1 equals _ASchichten, so this is the volume of one layer; for example, 1000 /
		// 101 is about 9.9.
		double layerVolume = StorageVolume / (double)(count - 1);
		double remainingVolume = Math.Abs(IncomingVolume);
		int currentLayer = outletLayer;
		// Only a positive volume larger than the whole storage takes this path. It floods every
		// layer from inlet to outlet with Tincoming and returns Tincoming.
		if (IncomingVolume > StorageVolume)
		{
			if (inletLayer < outletLayer)
			{
				int firstLayer = inletLayer;
				int lastLayer = outletLayer;
				for (int i = firstLayer; i <= lastLayer; i++)
				{
					_SchichtenList[i] = Tincoming;
				}
			}
			else
			{
				int firstLayer = outletLayer;
				int lastLayer = inletLayer;
				for (int j = firstLayer; j <= lastLayer; j++)
				{
					_SchichtenList[j] = Tincoming;
				}
			}
			_SchichtenList.Sort(1, _SchichtenList.Count - 1, Comparer<double>.Default);
			return Tincoming;
		}
		while (remainingVolume > 0.0)
		{
			// Each full layer's worth of volume overwrites the current layer and steps from the
			// outlet toward the inlet. Once the inlet is reached, the layer stops moving and the
			// outlet temperature becomes Tincoming.
			if (remainingVolume >= layerVolume)
			{
				_SchichtenList[currentLayer] = Tincoming;
				remainingVolume -= layerVolume;
				if (inletLayer < outletLayer)
				{
					if (currentLayer <= inletLayer)
					{
						outletTemperature = Tincoming;
					}
					else
					{
						currentLayer--;
					}
					continue;
				}
				if (currentLayer >= inletLayer)
				{
					outletTemperature = Tincoming;
				}
				else
				{
					currentLayer++;
				}
			}
			else
			{
				// Handles a remainder smaller than one layer. Each layer from the outlet toward
				// the inlet blends with its neighbour on the inlet side, and then the inlet layer
				// blends with Tincoming. Example: with a layer volume of 10 and a remainder of 5,
				// the new value is (T·10 + neighbour·5) / 15.
				_SchichtenList.Sort(1, _SchichtenList.Count - 1, Comparer<double>.Default);
				double mixVolume = remainingVolume + layerVolume;
				if (inletLayer > outletLayer)
				{
					int firstLayer = outletLayer;
					int lastLayer = inletLayer - 1;
					for (int j = firstLayer; j <= lastLayer; j++)
					{
						double currentTemperature = _SchichtenList[j];
						double nextTemperature = _SchichtenList[j + 1];
						_SchichtenList[j] = (currentTemperature * layerVolume + nextTemperature * remainingVolume) / mixVolume;
					}
				}
				else if (inletLayer < outletLayer)
				{
					int firstLayer = outletLayer;
					int lastLayer = inletLayer + 1;
					for (int j = firstLayer; j >= lastLayer; j--)
					{
						double previousTemperature = _SchichtenList[j - 1];
						double currentTemperature = _SchichtenList[j];
						_SchichtenList[j] = (previousTemperature * remainingVolume + currentTemperature * layerVolume) / mixVolume;
					}
				}
				_SchichtenList[inletLayer] = (Tincoming * remainingVolume + _SchichtenList[inletLayer] * layerVolume) / mixVolume;
				remainingVolume = 0.0;
			}
		}
		// Sorting only indices 1 and up keeps lower layers colder and leaves entry 0 untouched.
		_SchichtenList.Sort(1, _SchichtenList.Count - 1, Comparer<double>.Default);
		return outletTemperature;
	}

	public void ResetStorage(double Tinit)
	{
		// Writes every entry, including index 0. A list with fewer than two entries is left as it
		// is.
		int lastIndex = _SchichtenList.Count - 1;
		if (lastIndex >= 1)
		{
			int lastLayer = lastIndex;
			for (int i = 0; i <= lastLayer; i++)
			{
				_SchichtenList[i] = Tinit;
			}
		}
	}
}
