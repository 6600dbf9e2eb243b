/*
 * Names twenty-one colours as enum members, numbered from zero in declaration order.
 */
using UnityEngine;
 
public enum Colors
{
	aqua,
	black, 
	blue,
	brown,
	cyan,
	darkblue,
	fuchsia,
	green,
	grey,
	lightblue,
	lime,
	magenta,
	maroon,
	navy,
	olive,
	purple,
	red,
	silver,
	teal,
	white,
	yellow
} 
