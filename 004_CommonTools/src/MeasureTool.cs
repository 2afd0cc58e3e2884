/*
 * Records the result of an Inventor measurement: the measure handler stores the value and clears
 * the still-measuring flag, which termination also clears.
 */
using Inventor;

namespace CommonTools;

public class MeasureTool
{
	private Inventor.Application _invApp;

	private bool stillMeasuring;
	private double? distance;

	public MeasureTool(Inventor.Application invApp)
	{
		_invApp = invApp;
	}
	private void MeasureEvents_OnMeasure(MeasureTypeEnum MeasureType, double MeasuredValue, NameValueMap Context)
	{
		distance = MeasuredValue;
		stillMeasuring = false;
	}

	private void InteractionEvents_OnTerminate()
	{
		stillMeasuring = false;
	}
}
