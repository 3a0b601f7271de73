/*
 * COLLADA alpha operators and alpha operands, bound to the COLLADA schema namespace so
 * XmlSerializer maps these member names to the values written in COLLADA files.
 */
using System;
using System.Xml.Serialization;

namespace grendgine_collada
{
	[Serializable]
	[XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
	public enum Grendgine_Collada_Alpha_Operator
	{
		REPLACE = 0,
		MODULATE = 1,
		ADD = 2,
		ADD_SIGNED = 3,
		INTERPOLATE = 4,
		SUBTRACT = 5,
	}

	[Serializable]
	[XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
	public enum Grendgine_Collada_Argument_Alpha_Operand
	{
		SRC_ALPHA = 0,
		ONE_MINUS_SRC_ALPHA = 1,
	}
}
