/*
 * Three command types that keep AbsCommando's empty default steps.
 */
using UnityEngine;

public class Shoot : AbsCommando
{

}

public class Hide : AbsCommando
{

}

public class FindBlindage : AbsCommando
{

}
