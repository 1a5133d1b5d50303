/*
 * Builds and checks 19-character activation codes made of four dash-separated groups of four, and
 * packs a date into a braced 38-character string carrying a status flag. GetActivationCode makes
 * ten letters as five doubled random pairs and passes them to GetDecryptedOrEncryptedString. That
 * method places each shifted letter in a slot taken from the position table and fills the
 * remaining slots with random characters. VerifyActivationCode runs the reverse direction and
 * accepts only output that is again five pairs of equal capitals. EncryptCurrentSystemDate and
 * DecryptCurrentSystemDate are a matching pair built on the same slot idea, and CalcDaysLeft turns
 * a first-run date into remaining trial days.
 */
using System;
using System.Text;
using System.Globalization;

namespace Syrobex.iSudoku.Utilities
{
	/// <summary>
	/// Helper class for Registration.
	/// </summary>
	internal class RegistrationHelper
	{
		#region Constructor
		public RegistrationHelper()
		{
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Shifts a capital around A–Z, or a digit around 0–9 when allowDigit is set, wrapping in
		/// both directions; any other character yields a letter chosen only by the size of
		/// numberToAdd.
		/// </summary>
		public static char Add(char chSource, int numberToAdd, bool allowDigit)
		{
			if (chSource >= 'A' && chSource <= 'Z')
			{
				int iNumberAfterAdd = numberToAdd + chSource - 'A';
				if (iNumberAfterAdd > 0)
				{
					if (iNumberAfterAdd >= 26) 
					{
						// Sums of 26 or more are reduced: 'Y' plus 3 gives 27, and 27 - 26 = 1,
						// which is 'B'.
						iNumberAfterAdd = iNumberAfterAdd / 26 * -26 + iNumberAfterAdd;
					}
				}
				else if (iNumberAfterAdd < 0)
				{
					// Negative sums are lifted into 0–25: 'B' minus 5 gives -4, (-1 + 4) / 26 is
					// 0, and -4 + 26 = 22, which is 'W'; a sum of -27 gives 26 - 27 + 26 = 25,
					// which is 'Z'.
					iNumberAfterAdd = (-1 - iNumberAfterAdd) / 26 * 26 + iNumberAfterAdd + 26;
				}
				return (char)(iNumberAfterAdd + 'A');
			}
			if (allowDigit && chSource >= '0' && chSource <= '9')
			{
				int iNumberAfterAdd = numberToAdd + chSource - '0';
				if (iNumberAfterAdd > 0)
				{
					if (iNumberAfterAdd >= 10) 
					{
						iNumberAfterAdd = iNumberAfterAdd / 10 * -10 + iNumberAfterAdd;
					}
				}
				else if (iNumberAfterAdd < 0)
				{
					iNumberAfterAdd = (-1 - iNumberAfterAdd) / 10 * 10 + iNumberAfterAdd + 10;
				}
				return (char)(iNumberAfterAdd + '0');
			}
			// Math.Abs throws OverflowException when numberToAdd is int.MinValue.
			return (char)(Math.Abs(numberToAdd) % 26 + 'A');					 
		} 

		/// <summary>
		/// Get activation code.
		/// </summary>
		/// <returns>activation code</returns>
		public static string GetActivationCode()
		{
			// Each of the five passes appends one random capital twice, giving ten letters in
			// equal pairs; VerifyActivationCode depends on exactly this pairing after decryption.
			StringBuilder sbCodeBeforeCrypt = new StringBuilder(10);
			int i = 5;
			do
			{
				char c = (char)(RandomHelper.GetRandomNumber(0, 26) + 'A');
				sbCodeBeforeCrypt.Append(c);
				sbCodeBeforeCrypt.Append(c);

				i--;
			}
			while (i > 0);

			return GetDecryptedOrEncryptedString(sbCodeBeforeCrypt.ToString(), true);
		}

		public static char AddNumberToLetter(char chSource, int numberToAdd)
		{
			// Adds first, then steps by 26 until the value is a capital: 'Y' + 8 = 97, and minus
			// 26 gives 71, 'G'; 'C' - 5 = 62, and plus 26 gives 88, 'X'.
			chSource = (char)(chSource + numberToAdd);
			while (!(chSource >= 'A' && chSource <= 'Z'))
			{
				if (chSource < 'A')
				{
					chSource = (char)(chSource + 26);
				}
				else
				{
					chSource = (char)(chSource - 26);
				}
			}
			return chSource;
		}

		public static int[] GetPosOfActivationCode()
		{
			return new int[10] {13, 2, 9, 15, 1, 4, 6, 11, 7, 8};
		}

		public static int[] GetNumberToAddForActivationCode()
		{
			return new int[10] { 8, -5, 7, -6, -10, 2, 15, -1, 3, -4 };
		}

		/// <summary>
		/// Encrypt or Decrypt information.
		/// </summary>
		/// <param name="sourceString">sourceString</param>
		/// <param name="encrypt">true if used for encryption</param>
		/// <returns>encrypted or decrypted string</returns>
		public static string GetDecryptedOrEncryptedString(string sourceString, bool encrypt)
		{
			// The two arrays are parallel: the k-th slot in the position table is shifted by the
			// k-th offset, and the same arrays are used in both directions.
			int[] posOfActivationCode = GetPosOfActivationCode();
			int[] numberToAddForActivationCode = GetNumberToAddForActivationCode();
			int i;

			StringBuilder encryptedStrBuilder = new StringBuilder();
			int sourceStringPos = 0;
			if (encrypt)
			{
				i = 0;

				// Encryption accepts only ten characters; any other length returns the fixed
				// string below instead of throwing.
				if (sourceString.Length != 10)
				{
					return "TQVX-FRSW-PSSK-PCLO";
				}
				
				do
				{
					// Dashes before slots 4, 8 and 12 split the 16 slots into four groups, 19
					// characters in all.
					if ((i & 3) == 0 && i > 0)
					{
						encryptedStrBuilder.Append('-');
					}

					// A slot found in the position table takes the next source character, shifted
					// by the offset at the same index; other slots get random filler, so the same
					// input yields a different code on each call.
					int index4PosOfActivationCode = Array.IndexOf(posOfActivationCode, i);
					if (index4PosOfActivationCode == -1)
					{
						encryptedStrBuilder.Append(GenerateRandomLetterOrDigit());
					}
					else
					{
				        char sourceChar = sourceString[sourceStringPos];
				        char ch3 = AddNumberToLetter(sourceChar, numberToAddForActivationCode[index4PosOfActivationCode]);
						encryptedStrBuilder.Append(ch3);
						sourceStringPos++;
					}
					i++;
				}
				while (i < 16);
			}
			else
			{
				// Decryption expects exactly 19 characters; other lengths return a fixed
				// ten-letter string.
				if (sourceString.Length != 19)
				{
					return "KKBBPPMMRR";
				}

				int securityActivationCodePosIndex = 0;
				sourceStringPos = 0 ;
				
				do 
				{
					// Positions 4, 9 and 14 are passed over as separators without reading them.
					// Every other character advances the slot counter, so slot numbers match
					// encryption, and listed slots are shifted back by the negated offset.
					if (sourceStringPos % 5 != 4)
					{
						int index4PosOfActivationCode = Array.IndexOf(posOfActivationCode, securityActivationCodePosIndex);
						if (index4PosOfActivationCode != -1)
						{
							encryptedStrBuilder.Append(AddNumberToLetter(sourceString[sourceStringPos], 
								-numberToAddForActivationCode[index4PosOfActivationCode]));
						}
						securityActivationCodePosIndex++;
					}
					sourceStringPos++;
				}
				while (sourceStringPos < 19);
			}
			return encryptedStrBuilder.ToString();
		}
		
		public static int[] GetPosOfCryptedTime()
		{
			return new int[8] {29, 31, 13, 6, 10, 18, 27, 14};
		}

		public static char GenerateRandomLetterOrDigit()
		{
			// Indexes 0–8 hold '1' to '9' and 9–34 hold 'A' to 'Z' (9 + '8' is 'A'), so the result
			// is a capital or a nonzero digit.
			char[] charArray = new char[35];
			for(int i = 0; i < 9; i++)
			{
				charArray[i] = (char)(i + '1');
			}
			for(int i = 9; i < 35; i++)
			{
				charArray[i] = (char)(i + '8');
			}

			int randomNumber = RandomHelper.GetRandomNumber(0, 35);

			return charArray[randomNumber];
		}
		
		public static char GenerateRandomCapitalLetter()
		{
			return (char)(RandomHelper.GetRandomNumber(0, 26) + 'A');
		} 

		public static bool VerifyActivationCode(string codeToVerify)
		{
			if (codeToVerify.Length != 19)
			{
				return false;
			}
			else
			{
				string stringAfterDecrypted = GetDecryptedOrEncryptedString(codeToVerify, false);
			
				// Nineteen-character input always decrypts to ten characters, so m1 + 1 stays in
				// range; each even character must be a capital equal to its neighbour.
				for (int m1 = 0; m1 < stringAfterDecrypted.Length; m1 += 2)
				{

					if (stringAfterDecrypted[m1] < 'A' || stringAfterDecrypted[m1] > 'Z') 
					{
						return false;
					}

					if (stringAfterDecrypted[m1] != stringAfterDecrypted[m1 + 1])
					{
						return false;
					}
				}
				return true;
			}
		}

		public static string EncryptCurrentSystemDate(bool expired, string origSystemDate)
		{
			StringBuilder sb = new StringBuilder(40);
			
			if (!expired)
			{
				string dtToday = DateTime.Today.ToString("yyyyMMdd");
				char[] chArray = new char[32];
				int[] posOfCryptedTime = GetPosOfCryptedTime();

				int i = 0;

				do 
				{
					int index4CorrespondingPosArray = Array.IndexOf(posOfCryptedTime, i);
					if (index4CorrespondingPosArray != -1)
					{
						// Adding 28 turns '0' into 'L' and '9' into 'U', so '7' becomes 'S';
						// DecryptCurrentSystemDate subtracts the same 28.
						chArray[i] = (char)(dtToday[index4CorrespondingPosArray] + 28);
					}
					else
					{
						chArray[i] = GenerateRandomLetterOrDigit();
					}
					i++;
				}
				while (i < 32);

				sb.Append("{");
				for(int j = 0; j < chArray.Length; j++)
				{
					// Dashes go before j = 8, 12, 16 and 20, so the braces, the 32 characters and
					// the four dashes total the 38 characters that decryption requires.
					if (j % 4 == 0 && j >= 5 && j <= 23)
					{
						sb.Append("-");
					}
					sb.Append(chArray[j]);
				}
				sb.Append("}");

				// sb[3] holds chArray[2], a filler slot because 2 is not in the position table; it
				// becomes the flag, a letter from 'A' upward that decryption reads as not expired.
				sb[3] = (char)(RandomHelper.GetRandomNumber(0, 11) + 'A');
			}
			else
			{
				sb.Append(origSystemDate);

				// Keeps the given string but sets its fourth character to a letter from 'M'
				// upward, outside the 'A'–'L' not-expired range; origSystemDate needs at least
				// four characters or this assignment throws.
				sb[3] = (char)(RandomHelper.GetRandomNumber(0, 13) + 'M');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Decrypt Current System Date.
		/// </summary>
		/// <param name="stringDate">encrypted date</param>
		/// <param name="dt">DateTime</param>
		/// <returns>true if the flag byte marks the date as expired or the date is invalid</returns>
		public static bool DecryptCurrentSystemDate(string stringDate, ref DateTime dt)
		{
			// Any other length is reported as expired, with the fallback date placed in dt.
			if (stringDate.Length != 38)
			{
				dt = DateTime.Parse("01/01/1990", new CultureInfo("en-US", true), DateTimeStyles.NoCurrentDateDefault);
				return true;
			}

			int[] posOfCryptedTime = GetPosOfCryptedTime();
			char[] chArr = new char[8];

			int startIndex = 1;
			int correspondingIndex = 0;

			// Skips both braces and every dash; correspondingIndex counts only the other
			// characters, so it matches the chArray index used when encrypting.
			while (startIndex < stringDate.Length - 1)
			{
				if (stringDate[startIndex] != '-')
				{
					int correspondingPosArrayIndex = Array.IndexOf(posOfCryptedTime, correspondingIndex);
					if (correspondingPosArrayIndex != -1)
					{
						// A date slot must hold 'L' to 'U', an encoded digit; anything else is
						// reported as expired.
						if (stringDate[startIndex] - 'L' < 0 || stringDate[startIndex] - 'L' > 9)
						{
							dt = DateTime.Parse("01/01/1990", new CultureInfo("en-US", true), DateTimeStyles.NoCurrentDateDefault);
							return true;
						}

						// Store the year/month/day character at its position.
						chArr[correspondingPosArrayIndex] = (char)(stringDate[startIndex] - 28);
					}
					correspondingIndex++;
				}
				startIndex++;
			}

			try
			{
				// Decrypt the Store String
				CultureInfo culture = new CultureInfo("en-US", true);
				StringBuilder sb = new StringBuilder();
				// chArr holds the digits in yyyyMMdd order, rearranged here to MM/dd/yyyy for the
				// en-US parse; an impossible value such as month 13 throws and lands in the catch.
				sb.AppendFormat("{0}/{1}/{2}", new string(chArr, 4, 2), new string(chArr, 6, 2), new string(chArr, 0, 4));
				dt = DateTime.Parse(sb.ToString(), culture, DateTimeStyles.NoCurrentDateDefault);

				// Check out the flag byte.
				if (stringDate[3] >= 'A' && stringDate[3] <= 'L') 
				{
					return false;
				}
				// The flag byte is 1.
				return true;
			}
			catch (Exception)
			{
				dt = DateTime.Parse("01/01/1990", new CultureInfo("en-US", true), DateTimeStyles.NoCurrentDateDefault);
				return true;
			}
		}

		/// <summary>
		/// Calculate days left for trial.
		/// </summary>
		/// <param name="dtFirstRun">FirstRunDatetime</param>
		/// <returns>days left</returns>
		public static int CalcDaysLeft(DateTime dtFirstRun)
		{
			DateTime toDay = DateTime.Now;
			TimeSpan ts = toDay.Subtract(dtFirstRun);
			// ts.Days counts whole 24-hour periods up to the current time, so two elapsed days
			// give 3, while more than five days or a first-run date in the future give 0.
			return ts.Days >= 0 && ts.Days <= 5 ? 5 - ts.Days : 0;
		}
		#endregion
	}
}
