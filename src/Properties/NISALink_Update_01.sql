-- NISA link: the dispatch notes of the shops' orders, by which purchase orders are re-keyed.
CREATE TABLE [dbo].[NISANumberLookUp] (
	[NISANumberLookUpID] bigint IDENTITY(1,1) NOT NULL,
	[DALLARAShopID] int NOT NULL,
	[OcsOrderNumber] varchar(20) NOT NULL,
	[DispatchNumber] varchar(20) NOT NULL,
	[DeliveryDate] datetime NULL,
	[RecordTimeStamp] datetime NOT NULL DEFAULT (getdate()),
	CONSTRAINT [PK_NISANumberLookUp] PRIMARY KEY CLUSTERED ([NISANumberLookUpID])
)
GO
