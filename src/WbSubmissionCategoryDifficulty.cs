/*
 * Pairs a submission category with a difficulty value.
 */
using System;
[Serializable]
public class WbSubmissionCategoryDifficulty {
	public WbSubmissionCategory
		submissionCategory;

	public int
		difficulty;
}
