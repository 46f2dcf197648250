namespace SELSALIX
{
	/// <summary>
	/// Field types (DataFormField.fieldType) of the fields with an entry count: the fields of the
	/// special worlds, whose entries are recharged for stars (3097) at the cost the special-field
	/// list gives for each type.
	/// The code holds these numbers nowhere. Taken are 1, 5 and 6 (adventure, dual and contest, the
	/// fields Field.MakeFieldData makes worlds of) and 4 (the field with no battle items); the values
	/// below are GUESSES among the others.
	/// </summary>
	public class FieldTypeConstDefine
	{
		public const int FIELD_SPECIAL = 2;     // guess
		public const int FIELD_DEVIL = 3;       // guess: recharged at the gem ("ZEM") cost
		public const int FIELD_Countable = 7;   // guess
		public const int FIELD_REST = 8;        // guess
	}
}
