using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
	//Event triggered when the status of the memory card changes
	[Serializable]
	public class MemoryCardStatusRequest : UIDtmRequestMessage
	{
		/// <summary>
		/// Deserialization constructor; the base class restores the shared fields.
		/// </summary>
		protected MemoryCardStatusRequest(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public MemoryCardStatusRequest(string panelId)
			: base(panelId)
		{
		}

		/// <summary>
		/// Empty because the request carries no payload of its own.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
	}

	/// <summary>
	/// Reply whose value is typed as object; MemoryCardStatusBits gives positions within the status
	/// uint16 parameter.
	/// </summary>
	[Serializable]
	public class MemoryCardStatusResponse : UIDtmResponseMessage
	{
		public object value;

		protected MemoryCardStatusResponse(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public MemoryCardStatusResponse(string panelId)
			: base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			// Whatever runtime type is held must be serializable for the message to serialize.
			info.AddValue("value", value);
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            // Returned as object; the caller casts it to the expected type.
            value = info.GetValue("value", typeof(Object)); ;
		}
	}


    //Bits returned by the memory card manager via the status uint16 parameter
	public enum MemoryCardStatusBits
	{
		/// <summary>
		/// Values are bit positions, not masks; test a flag with (status &gt;&gt; bit) &amp; 1.
		/// </summary>
		CardDetectedInSlot = 0,
		CardBusy = 1,				//!< SD card access is ongoing; GUI is not allowed to change the state of the state engine in this case
		CardProtected = 2,			//!< Mechanical write protection on SD card is active
		CardRemovedDuringPowerCycle = 3,										//!< SD card has been removed while the device has been powered down
		CopyCardToDeviceAllowed = 4,										//!< Copy from card to device request may be issued
		CopyDeviceToCardAllowed = 5,										//!< Copy from device to card request may be issued
		CardSizeIsSmall = 6,				//!< SD card size is smaller than the image written at the last session
		CardError = 7,				//!< SD card contains unsupported content; usually this bit in addition to the non ready indications indicates that formatting of the card is required
		ConfigurationOnCardIncompatibleToDevice = 8,
		CardEmpty = 9,				//!< SD card is plugged in but contains no valid configuration
		CardFromAnotherDeviceDetected = 10,							//!< SD card contains configuration for an incompatible device
		CardIgnoredForSession = 11,							//!< SD card has detected past the last swviting action which ignoring the content of the card
		ConfigurationOnCardNotIdenticalToDevice = 12,			//!< Content of configuration on SD card is different from device configuration at last session

		// Names used by the SIM card panel; each aliases the member with the same bit position
		Bit0_NoCardPresent = CardDetectedInSlot,
		Bit1_UnsupportedCard = CardBusy,
		Bit2_WriteProtected = CardProtected,
		Bit3_IncompatibleCard = CardRemovedDuringPowerCycle,
		Bit4_EnableCopyFromCardToDevice = CopyCardToDeviceAllowed,
		Bit5_EnableCopyFromDeviceToCard = CopyDeviceToCardAllowed,
		Bit6_UnableToWriteCardWasWriteProtected = CardSizeIsSmall,
		Bit7_UnableToWriteCardWasFull = CardError,
		Bit8_CardInformationIncomplete = ConfigurationOnCardIncompatibleToDevice,
		Bit9_CardInformationInvalid = CardEmpty,
		Bit10_CardFormattingStart = CardFromAnotherDeviceDetected,
		Bit11_CardInstallationInterrupted = CardIgnoredForSession,
		Bit12_ConfigurationIdentical = ConfigurationOnCardNotIdenticalToDevice,
	}

	//Status of the Memory Card manger. Mirrors the tMMCieState within the Memory Card Manager code
	public enum MemoryCardManagerStates
	{
		IgnoreCard = 0,				//!< Some card was in the device, but the user decided to ignore its content
		CopyFromCardToDevice = 1,				//!< SD card contains configuration data >= device capabilities
		CopyFromDeviceToCard = 2,
		EnableWriteProtection = 3,
		DisableWriteProtection = 4,

		#region CardNotReady

		/// <summary>
		/// Not-ready states start at 0xFF, above the action values 0 to 4, so they never collide
		/// with an action.
		/// </summary>
		CardBusy = 0xFF,					//!< A card access is already ongoing
		/// <summary>
		/// 0xFF + 1 = 256, which is beyond a single byte.
		/// </summary>
		CardMissing = 0xFF + 1,					//!< SD card has been removed during run / session
		CardError = 0xFF + 2,				//!< SD format is not supported; Card is more recent than device
		CardProtected = 0xFF + 3,			//!< SD card is writable but mechanical write protection bit on SD card is active

		#endregion
	}
}
