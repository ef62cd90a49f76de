/*
 * Holds the billing result codes as string constants for success, failure and cancellation.
 */
using UnityEngine;

public class EGameBillingAndroid{
	public class EGameBillingResult{
		public const string SUCCESS = "1";
		public const string FAILED = "0";
		public const string CANCELLED = "-1";
	}
}
