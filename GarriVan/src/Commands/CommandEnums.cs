namespace GarriVan.Commands
{
	/// <summary>
	/// Where a command takes a value from: the literal typed in, the method's local variable, or a
	/// stored array item indexed by a literal or by the local integer. Saved projects hold the
	/// numeric value, so the order stays.
	/// </summary>
	public enum DataSource
	{
		Static,
		Local,
		StoredWithStaticIndex,
		StoredWithLocalIndex
	}

	/// <summary>
	/// Operand source of the math and comparison commands: a literal, the local integer (i1) or
	/// real (r1), or a stored integer or real item.
	/// </summary>
	public enum DataSourceMath
	{
		StaticReal,
		LocalInt,
		LocalReal,
		StoredIntWithStaticIndex,
		StoredIntWithLocalIndex,
		StoredRealWithStaticIndex,
		StoredRealWithLocalIndex
	}

	/// <summary>
	/// The variable that Increment and Decrement change.
	/// </summary>
	public enum IncrementDecrementDataSource
	{
		LocalInt,
		LocalReal,
		StoredIntWithStaticIndex,
		StoredIntWithLocalIndex,
		StoredRealWithStaticIndex,
		StoredRealWithLocalIndex
	}

	/// <summary>
	/// The scale's units.
	/// </summary>
	public enum ScaleUnits
	{
		Primary,
		Secondary,
		Tertiary
	}

	/// <summary>
	/// The scale's display mode.
	/// </summary>
	public enum ScaleMode
	{
		Gross,
		Net,
		Tare
	}

	/// <summary>
	/// The index of a stored item: a literal or the local integer i1.
	/// </summary>
	public enum StorageIndexSource
	{
		Static,
		Local
	}

	/// <summary>
	/// The digital I/O slot: the onboard bits or the card in slot two. Old projects saved it as
	/// an int, so the order stays.
	/// </summary>
	public enum DigitalIOSlots
	{
		Onboard,
		SlotTwo
	}

	/// <summary>
	/// A digital output's state.
	/// </summary>
	public enum DigitalIOState
	{
		Off,
		On
	}

	/// <summary>
	/// How a timer runs.
	/// </summary>
	public enum TimerMode
	{
		OneShot,
		Continuous,
		DigoutOn,
		DigoutOff
	}

	/// <summary>
	/// The print format a Print command prints.
	/// </summary>
	public enum PrintDataSource
	{
		GrossFormat,
		NetFormat,
		AuxiliaryFormat,
		TruckWeighInFormat,
		TruckRegisterFormat,
		TruckWeighOutFormat,
		SetpointFormat,
		AccumulatorFormat,
		AlertFormat,
		Auxiliary1Format,
		Auxiliary2Format,
		Auxiliary3Format,
		Auxiliary4Format,
		Auxiliary5Format,
		Auxiliary6Format,
		Auxiliary7Format,
		Auxiliary8Format,
		Auxiliary9Format,
		Auxiliary10Format,
		Auxiliary11Format,
		Auxiliary12Format,
		Auxiliary13Format,
		Auxiliary14Format,
		Auxiliary15Format,
		Auxiliary16Format,
		Auxiliary17Format,
		Auxiliary18Format,
		Auxiliary19Format,
		Auxiliary20Format
	}

	/// <summary>
	/// The indicator's keys and key groups that LockKey and UnlockKey name (not the PC keyboard's
	/// keys).
	/// </summary>
	public enum Keys
	{
		None,
		UserSoftKey1,
		UserSoftKey2,
		UserSoftKey3,
		UserSoftKey4,
		UserSoftKey5,
		ScaleZero,
		ScaleGrossNet,
		ScaleTare,
		ScaleUnits,
		ScalePrint,
		NavUp,
		NavDown,
		NavRight,
		NavLeft,
		Enter,
		One,
		Two,
		Three,
		Four,
		Five,
		Six,
		Seven,
		Eight,
		Nine,
		Zero,
		DecimalPoint,
		Clear,
		AllNumeric,
		AllScale,
		AllNavigation,
		AllSoftKeys
	}
}
