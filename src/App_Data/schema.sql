-- WebAdmin database of the forgot-password page: tables, the site's login (as in web.config) and procedures.
CREATE DATABASE IF NOT EXISTS WebAdmin;
CREATE USER IF NOT EXISTS 'webadmin'@'localhost' IDENTIFIED BY 'WebAdmin#2026';
GRANT ALL ON WebAdmin.* TO 'webadmin'@'localhost';
USE WebAdmin;

CREATE TABLE IF NOT EXISTS SecretQuestions (nSecretQuestCode INT PRIMARY KEY, sSecretQuestion VARCHAR(200) NOT NULL);
INSERT IGNORE INTO SecretQuestions VALUES (1, 'What is your mother''s maiden name?'),
  (2, 'What was the name of your first school?'), (3, 'In which city were you born?');

CREATE TABLE IF NOT EXISTS ECipher (sConfig TEXT NOT NULL);
INSERT INTO ECipher SELECT '<ECIPHER><CTYPE>3</CTYPE></ECIPHER>' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM ECipher);

-- sPassword: SHA-256 of the password, hex; nLocked 1 = locked; nVendorId 3/4 = PTN / ECipher numeric grid.
CREATE TABLE IF NOT EXISTS Users (
  sUserId VARCHAR(20) NOT NULL, sGroupId VARCHAR(20) NOT NULL, sMobileNo VARCHAR(20), sEmailId VARCHAR(100),
  nSecretQuestCode INT, sSecretAns VARCHAR(100), sPassword CHAR(64), nLocked TINYINT NOT NULL DEFAULT 0,
  cDeleted CHAR(1) NOT NULL DEFAULT 'N', nVendorId INT NOT NULL DEFAULT 0, nAuthStatus INT NOT NULL DEFAULT 0,
  sTokenId VARCHAR(50), nTokenState INT NOT NULL DEFAULT 0, sCipherGrid VARCHAR(100),
  sLastIP VARCHAR(50), sLastMAC VARCHAR(50), dLastChange DATETIME,
  PRIMARY KEY (sUserId, sGroupId));

DELIMITER //
CREATE OR REPLACE PROCEDURE stp_GetGroupId(IN pUserId VARCHAR(20))
  SELECT sGroupId FROM Users WHERE sUserId = pUserId AND cDeleted = 'N' LIMIT 1 //
CREATE OR REPLACE PROCEDURE stp_WAGetECipher()
  SELECT sConfig FROM ECipher LIMIT 1 //
CREATE OR REPLACE PROCEDURE stp_GetSecretQuestions()
  SELECT nSecretQuestCode, sSecretQuestion FROM SecretQuestions ORDER BY nSecretQuestCode //
CREATE OR REPLACE PROCEDURE stp_GetUserDetails(IN pUserId VARCHAR(20), IN pGroupId VARCHAR(20), IN pDeleted CHAR(1))
  SELECT * FROM Users WHERE sUserId = pUserId AND (pGroupId = '' OR sGroupId = pGroupId) AND cDeleted = pDeleted //
CREATE OR REPLACE PROCEDURE stp_UpdatePassword(IN pUserId VARCHAR(20), IN pGroupId VARCHAR(20), IN pPassword CHAR(64),
  IN pIP VARCHAR(50), IN pMAC VARCHAR(50))
BEGIN
  UPDATE Users SET sPassword = pPassword, sLastIP = pIP, sLastMAC = pMAC, dLastChange = NOW()
    WHERE sUserId = pUserId AND sGroupId = pGroupId;
  SELECT ROW_COUNT();
END //
CREATE OR REPLACE PROCEDURE stp_UnlockUser(IN pUserId VARCHAR(20), IN pGroupId VARCHAR(20), IN pIP VARCHAR(50), IN pMAC VARCHAR(50))
BEGIN
  UPDATE Users SET nLocked = 0, sLastIP = pIP, sLastMAC = pMAC, dLastChange = NOW()
    WHERE sUserId = pUserId AND sGroupId = pGroupId;
  SELECT ROW_COUNT();
END //
CREATE OR REPLACE PROCEDURE stp_UpdateUserTokenDetails(IN pUserId VARCHAR(20), IN pGroupId VARCHAR(20), IN pTokenId VARCHAR(50),
  IN pVendorId INT, IN pAuthStatus INT, IN pState INT)
BEGIN
  UPDATE Users SET nTokenState = pState, nAuthStatus = pAuthStatus
    WHERE sUserId = pUserId AND sGroupId = pGroupId AND sTokenId = pTokenId AND nVendorId = pVendorId;
  SELECT ROW_COUNT();
END //
CREATE OR REPLACE PROCEDURE stp_UpdateTokenState(IN pTokenId VARCHAR(50), IN pState INT)
BEGIN
  UPDATE Users SET nTokenState = pState WHERE sTokenId = pTokenId;
  SELECT ROW_COUNT();
END //
CREATE OR REPLACE PROCEDURE stp_SaveCipherGrid(IN pUserId VARCHAR(20), IN pGroupId VARCHAR(20), IN pGrid VARCHAR(100), IN pAuthStatus INT)
BEGIN
  UPDATE Users SET sCipherGrid = pGrid, nAuthStatus = pAuthStatus
    WHERE sUserId = pUserId AND sGroupId = pGroupId AND nVendorId = 4 AND cDeleted = 'N';
  SELECT ROW_COUNT();
END //
DELIMITER ;
