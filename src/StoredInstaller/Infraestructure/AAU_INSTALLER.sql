-- Table of the installers kept in storage, as StoredInstallersMapper maps it (SQLite).
CREATE TABLE IF NOT EXISTS AAU_INSTALLER (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    installer_identifier TEXT NOT NULL,
    file_name TEXT NOT NULL,
    version TEXT NOT NULL,
    modification_date DATETIME NOT NULL
);
